/*
 * Shows, places and hides the parts of a tutorial overlay: a highlight area, a frame, an arrow, a
 * "go next" marker, a text window, a pointer, a header and a title block. Start hides every part.
 * Each Set method turns on one part, turns the anchor type and offset into a local position
 * through _WindowPos, then either attaches a UIFollowGameObject so the part tracks a target object
 * or removes that component and pins the part in place. Each UnSet method only deactivates its
 * part and leaves its text, size and follower untouched for the next Set call.
 */
using UnityEngine;

public class Panel_Tutorial : SingletonMonoBehaviour<Panel_Tutorial>
{	
	
	public UIRoot uiroot				= null;
	public UIPanel _thisPanel 			= null;
	public UIWidget	_GuideArea			= null;
	public UIWidget	_GuideFrame			= null;
	public UIWidget	_GuideArrow			= null;
	public UIWidget	_GuideGoNext		= null;
	/// <summary>
	/// Cached again on every SetGuideGoNext call by a path lookup under the go-next widget.
	/// </summary>
	GameObject arrow					= null; //GuideGoNextから参照を取る為の奴
	public GameObject _GuideText_Window_Root	= null;
	public UILabel	_GuideText_Text		= null;
	public GameObject _GuidePointer		= null;
	public GameObject _GuideTitle_Root	= null;
	public GameObject _GuideTitle_Battle_Root	= null;
	public GameObject _GuideTitle_Other_Root	= null;
	public UILabel _GuideTitle_Battle_Text	= null;
	public UILabel _GuideTitle_Battle_Progress	= null;
	public UILabel _GuideTitle_Other_Text	= null;
	public UILabel _GuideTitle_Other_Progress	= null;
	public GameObject _GuideHeader_Root		= null;
	public UILabel _GuideHeader_Text	= null;
	
	
	/// <summary>
	/// Only the header root is null-checked here; every other reference is dereferenced without a
	/// check, so it must be assigned before Start runs.
	/// </summary>
	void Start()
	{
		_thisPanel = GetComponent<UIPanel>();
		_GuideArea.gameObject.SetActive(false);
		_GuideFrame.gameObject.SetActive(false);
		_GuideArrow.gameObject.SetActive(false);
		_GuideGoNext.gameObject.SetActive(false);
		_GuideText_Window_Root.SetActive(false);
		if(_GuideHeader_Root != null) {
			_GuideHeader_Root.SetActive(false);
		}
		_GuidePointer.SetActive(false);
		_GuideTitle_Root.SetActive(false);
	}

	#region Set,Unset
	/// <summary>
	/// The widget size is truncated to int, so 120.9 becomes 120.
	/// </summary>
	public void SetGuideArea(TUTORIAL_PANEL_POSITIONTYPE positionType, Vector2 position, Vector2 size, GameObject follow = null, bool isUI = false)
	{
		_GuideArea.gameObject.SetActive(true);
		Vector2 pos = _WindowPos(positionType, position);
		_GuideArea.width = (int)size.x;
		_GuideArea.height = (int)size.y;
		// When following, an existing UIFollowGameObject is reused, or one is added the first
		// time, so repeated calls never stack followers.
		if(follow != null) {
			UIFollowGameObject uiFollow = _GuideArea.gameObject.GetComponent<UIFollowGameObject>();
			if(uiFollow == null) { uiFollow = _GuideArea.gameObject.AddComponent<UIFollowGameObject>(); }
			// For UI targets the raw position goes to the follower as its offset, which bypasses
			// the _WindowPos anchoring; for world targets the anchored pos is passed instead.
			if(isUI) {
				uiFollow.SetFollowObject(follow, (Vector3)position);
				// The isUI flag is written only in this branch.
				uiFollow.isUI = isUI;
			} else {
				uiFollow.SetFollowObject(follow, (Vector3)pos);
			}
			// Calling Update directly runs the follow logic within this call instead of waiting
			// for the engine's next frame.
			uiFollow.Update();
		} else {
			UIFollowGameObject uiFollow = _GuideArea.gameObject.GetComponent<UIFollowGameObject>();
			// Destroy takes effect at the end of the frame; removing the follower keeps it from
			// overriding the fixed position set below.
			if(uiFollow !=null) {Destroy(uiFollow);}
			_GuideArea.transform.SetLocalPositionXY(pos);
		}
	}
	
	public void UnSetGuideArea()
	{
		_GuideArea.gameObject.SetActive(false);
	}

	public void SetGuideFrame(TUTORIAL_PANEL_POSITIONTYPE positionType, Vector2 position, Vector2 size, GameObject follow = null, bool isUI = false)
	{
		_GuideFrame.gameObject.SetActive(true);
		Vector2 pos = _WindowPos(positionType, position);
		// Unlike the area, the frame is placed at pos before the branch, so a follower starts from
		// the anchored spot.
		_GuideFrame.transform.SetLocalPositionXY(pos);
		_GuideFrame.width = (int)size.x;
		_GuideFrame.height = (int)size.y;
		if(follow != null) {
			UIFollowGameObject uiFollow = _GuideFrame.gameObject.GetComponent<UIFollowGameObject>();
			if(uiFollow == null) { uiFollow = _GuideFrame.gameObject.AddComponent<UIFollowGameObject>(); }
			if(isUI) {
				uiFollow.SetFollowObject(follow, (Vector3)position);
				uiFollow.isUI = isUI;
			} else {
				uiFollow.SetFollowObject(follow, (Vector3)pos);
			}
			uiFollow.Update();
		} else {
			UIFollowGameObject uiFollow = _GuideFrame.gameObject.GetComponent<UIFollowGameObject>();
			if(uiFollow !=null) {Destroy(uiFollow);}
			_GuideFrame.transform.SetLocalPositionXY(pos);
		}
	}
	
	public void UnSetGuideFrame()
	{
		_GuideFrame.gameObject.SetActive(false);
	}
	
	public void SetGuideText(TUTORIAL_PANEL_POSITIONTYPE positionType, Vector2 position, string message, GameObject follow = null, bool isUI = false)
	{
		_GuideText_Window_Root.SetActive(true);
		Vector2 pos = _WindowPos(positionType, position);
		_GuideText_Text.text = message;
		// Resizes the label to fit the new message before the window is positioned.
		_GuideText_Text.MakePixelPerfect();
		if(follow != null) {
			UIFollowGameObject uiFollow = _GuideText_Window_Root.gameObject.GetComponent<UIFollowGameObject>();
			if(uiFollow == null) { uiFollow = _GuideText_Window_Root.gameObject.AddComponent<UIFollowGameObject>(); }
			if(isUI) {
				uiFollow.SetFollowObject(follow, (Vector3)position);
				uiFollow.isUI = isUI;
			} else {
				uiFollow.SetFollowObject(follow, (Vector3)pos);
			}
			uiFollow.Update();
		} else {
			UIFollowGameObject uiFollow = _GuideText_Window_Root.gameObject.GetComponent<UIFollowGameObject>();
			if(uiFollow !=null) {Destroy(uiFollow);}
			_GuideText_Window_Root.transform.SetLocalPositionXY(pos);
		}
	}
	
	public void UnSetGuideText()
	{
		_GuideText_Window_Root.SetActive(false);
	}
	
	public void SetGuideArrow(TUTORIAL_PANEL_POSITIONTYPE positionType, Vector2 position, int lotate, GameObject follow = null, bool isUI = false)
	{
		_GuideArrow.gameObject.SetActive(true);
		Vector2 pos = _WindowPos(positionType, position);
		// The lotate value is applied as a Z rotation in degrees.
		_GuideArrow.transform.SetLocalEulerAnglesZ(lotate);
		if(follow != null) {
			UIFollowGameObject uiFollow = _GuideArrow.gameObject.GetComponent<UIFollowGameObject>();
			if(uiFollow == null) { uiFollow = _GuideArrow.gameObject.AddComponent<UIFollowGameObject>(); }
			if(isUI) {
				uiFollow.SetFollowObject(follow, (Vector3)position);
				uiFollow.isUI = isUI;
			} else {
				uiFollow.SetFollowObject(follow, (Vector3)pos);
			}
			uiFollow.Update();
		} else {
			UIFollowGameObject uiFollow = _GuideArrow.gameObject.GetComponent<UIFollowGameObject>();
			if(uiFollow !=null) {Destroy(uiFollow);}
			_GuideArrow.transform.SetLocalPositionXY(pos);
		}
	}
	
	public void UnSetGuideArrow()
	{
		_GuideArrow.gameObject.SetActive(false);
	}
	
	public void SetGuideGoNext(TUTORIAL_PANEL_POSITIONTYPE positionType, Vector2 position, bool rotate, GameObject follow = null, bool isUI = false)
	{
		_GuideGoNext.gameObject.SetActive(true);
		Vector2 pos = _WindowPos(positionType, position);
		// FindChild returns null if this child path is missing, and .gameObject would then throw,
		// so the prefab must contain it.
		arrow = _GuideGoNext.gameObject.transform.FindChild("RotationParts/TutorialParts_Arrow").gameObject;
		// True leaves the arrow at 0 degrees; false turns it 180 degrees to point the opposite
		// way.
		arrow.transform.SetLocalEulerAnglesZ(rotate ? 0 : 180);
		if(follow != null) {
			UIFollowGameObject uiFollow = _GuideGoNext.gameObject.GetComponent<UIFollowGameObject>();
			if(uiFollow == null) { uiFollow = _GuideGoNext.gameObject.AddComponent<UIFollowGameObject>(); }
			if(isUI) {
				uiFollow.SetFollowObject(follow, (Vector3)position);
				uiFollow.isUI = isUI;
			} else {
				uiFollow.SetFollowObject(follow, (Vector3)pos);
			}
			uiFollow.Update();
		} else {
			UIFollowGameObject uiFollow = _GuideGoNext.gameObject.GetComponent<UIFollowGameObject>();
			if(uiFollow !=null) {Destroy(uiFollow);}
			_GuideGoNext.transform.SetLocalPositionXY(pos);
		}
	}
	
	public void UnSetGuideGoNext()
	{
		_GuideGoNext.gameObject.SetActive(false);
	}
	
	public void SetGuidePointer(TUTORIAL_PANEL_POSITIONTYPE positionType, Vector2 position, GameObject follow = null, bool isUI = false)
	{
		_GuidePointer.SetActive(true);
		Vector2 pos = _WindowPos(positionType, position);
		if(follow != null) {
			UIFollowGameObject uiFollow = _GuidePointer.GetComponent<UIFollowGameObject>();
			if(uiFollow == null) { uiFollow = _GuidePointer.AddComponent<UIFollowGameObject>(); }
			if(isUI) {
				uiFollow.SetFollowObject(follow, (Vector3)position);
				uiFollow.isUI = isUI;
			} else {
				uiFollow.SetFollowObject(follow, (Vector3)pos);
			}
			uiFollow.Update();
		} else {
			UIFollowGameObject uiFollow = _GuidePointer.GetComponent<UIFollowGameObject>();
			if(uiFollow !=null) {Destroy(uiFollow);}
			_GuidePointer.transform.SetLocalPositionXY(pos);
		}
	}
	
	public void UnSetGuidePointer()
	{
		_GuidePointer.SetActive(false);
	}
	
	/// <summary>
	/// The header root is used without the null check Start applies to it.
	/// </summary>
	public void SetGuideHeader(TUTORIAL_PANEL_POSITIONTYPE positionType, Vector2 position, string message, int messageSize, GameObject follow = null, bool isUI = false)
	{
		_GuideHeader_Root.SetActive(true);
		Vector2 pos = _WindowPos(positionType, position);
		_GuideHeader_Text.text = message;
		// The font size is replaced on every call, so callers pass it each time.
		_GuideHeader_Text.fontSize = messageSize;
		if(follow != null) {
			UIFollowGameObject uiFollow = _GuideHeader_Root.gameObject.GetComponent<UIFollowGameObject>();
			if(uiFollow == null) { uiFollow = _GuideHeader_Root.gameObject.AddComponent<UIFollowGameObject>(); }
			if(isUI) {
				uiFollow.SetFollowObject(follow, (Vector3)position);
				uiFollow.isUI = isUI;
			} else {
				uiFollow.SetFollowObject(follow, (Vector3)pos);
			}
			uiFollow.Update();
		} else {
			UIFollowGameObject uiFollow = _GuideHeader_Root.gameObject.GetComponent<UIFollowGameObject>();
			if(uiFollow !=null) {Destroy(uiFollow);}
			_GuideHeader_Root.transform.SetLocalPositionXY(pos);
		}
	}
	
	public void UnSetGuideHeader()
	{
		_GuideHeader_Root.SetActive(false);
	}

	/// <summary>
	/// The battle and other titles share one root and one position; each Set turns on its own
	/// sub-root and turns off the other, so only one variant is visible at a time. Titles have no
	/// follow option and are always pinned.
	/// </summary>
	public void SetBattleTitle(TUTORIAL_PANEL_POSITIONTYPE positionType, Vector2 position, string title, string progress)
	{
		_GuideTitle_Root.SetActive(true);
		_GuideTitle_Battle_Root.SetActive(true);
		_GuideTitle_Other_Root.SetActive(false);
		Vector2 pos = _WindowPos(positionType, position);
		_GuideTitle_Root.transform.SetLocalPositionXY(pos);
		_GuideTitle_Battle_Text.text = title;
		_GuideTitle_Battle_Progress.text = progress;
	}
	
	public void SetOtherTitle(TUTORIAL_PANEL_POSITIONTYPE positionType, Vector2 position, string title, string progress)
	{
		_GuideTitle_Root.SetActive(true);
		_GuideTitle_Battle_Root.SetActive(false);
		_GuideTitle_Other_Root.SetActive(true);
		Vector2 pos = _WindowPos(positionType, position);
		_GuideTitle_Root.transform.SetLocalPositionXY(pos);
		_GuideTitle_Other_Text.text = title;
		_GuideTitle_Other_Progress.text = progress;
	}

	/// <summary>
	/// Hiding the shared root hides whichever title variant is active.
	/// </summary>
	public void UnSetTitle()
	{
		_GuideTitle_Root.SetActive(false);
	}

	/// <summary>
	/// Hides only the area, text and arrow; the frame, go-next marker, pointer, header and title
	/// stay as they are.
	/// </summary>
	public void UnSetAllGuide()
	{
		UnSetGuideArea();
		UnSetGuideText();
		UnSetGuideArrow();
	}
	#endregion
	/// <summary>
	/// Returns a local panel position: the offset plus an anchor chosen by positionType.
	/// </summary>
	public Vector2 _WindowPos(TUTORIAL_PANEL_POSITIONTYPE positionType, Vector2 position)
	{
		switch(positionType) {
		case TUTORIAL_PANEL_POSITIONTYPE.CENTER:
			return position;
		case TUTORIAL_PANEL_POSITIONTYPE.LEFT:
			// The screen width is scaled to a height of 640 units. On a 1920x1080 screen this
			// gives 1920 * 640 / 1080 ≈ 1137.8, so LEFT anchors at about x = -568.9 before the
			// offset is added.
			float bufLeft = (Screen.width * (640.0f / Screen.height));
			return new Vector2(-bufLeft / 2.0f, 0.0f) + position;
		case TUTORIAL_PANEL_POSITIONTYPE.RIGHT:
			float bufRight = (Screen.width * (640.0f / Screen.height));
			return new Vector2(bufRight / 2.0f, 0.0f) + position;
		case TUTORIAL_PANEL_POSITIONTYPE.MAIN_ATTACK:
			// BattleInput.instance must exist for the button anchors. A null button falls back to
			// the bare offset.
			UIButton btnMainAtk = BattleInput.instance.buttonInstance(ButtonType.mainAtk);
			if(btnMainAtk != null) {
				// Adds the button's local position to its parent's, giving a position two levels
				// up the hierarchy.
				return (Vector2)(btnMainAtk.transform.parent.localPosition + btnMainAtk.transform.localPosition) + position;
			} else {
				return position;
			}
		case TUTORIAL_PANEL_POSITIONTYPE.SUB_ATTACK:
			UIButton btnSubAtk = BattleInput.instance.buttonInstance(ButtonType.subAtk);
			if(btnSubAtk != null) {
				return (Vector2)(btnSubAtk.transform.parent.localPosition + btnSubAtk.transform.localPosition) + position;
			} else {
				return position;
			}
		case TUTORIAL_PANEL_POSITIONTYPE.SKILL_ATTACK:
			UIButton btnSkill = BattleInput.instance.buttonInstance(ButtonType.skill);
			if(btnSkill != null) {
				// The skill anchor sums the local positions of the button's parent, grandparent
				// and great-grandparent, and leaves out the button's own local position.
				return (Vector2)(btnSkill.transform.parent.parent.parent.localPosition + btnSkill.transform.parent.parent.localPosition + btnSkill.transform.parent.localPosition) + position;
			} else {
				return position;
			}
		default:
			// Any other type returns the origin and ignores the offset.
			return Vector2.zero;
		}
	}
	
	
	
	
}
