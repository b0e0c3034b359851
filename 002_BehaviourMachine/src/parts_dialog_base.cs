/*
 * A generic yes/no dialog that runs in edit mode too. Open fills its labels, stores the click
 * callbacks, freezes the local player and starts the open transition. The three OnClick handlers
 * each run their stored callback once and close the dialog when the matching _AutoClose flag
 * allows it. Close undoes the freeze, leaves DialogManager's list, plays the close transition and
 * destroys the object when it ends. It also reassigns the Android back button according to the
 * active scene. Transitions count their tweens in _TweenCnt, and each finished tween reports to
 * OnTweenComplete.
 */
using UnityEngine;


[ExecuteInEditMode()]
public class parts_dialog_base : UIParts2
{
	public UIPanel _UIPanel = null;

	public string _PrefabName = string.Empty;

	/// <summary>
	/// When false, the matching click runs only its callback and leaves the dialog open.
	/// </summary>
	public bool _AutoCloseYes = true;
	public bool _AutoCloseNo  = true;
	public bool _AutoCloseClose  = true;

	/// <summary>
	/// onOpen and onClose read and write the base class's transition-done callbacks, so whatever is
	/// assigned here fires when the in or out transition finishes.
	/// </summary>
	public System.Action onOpen
	{
		get
		{
			return _OnTransitionAllDoneIn;
		}
		set
		{
			_OnTransitionAllDoneIn = value;
		}
	}
	public System.Action onClose
	{
		get
		{
			return _OnTransitionAllDoneOut;
		}
		set
		{
			_OnTransitionAllDoneOut = value;
		}
	}

	public System.Action _OnClickYes = null;
	public System.Action _OnClickNo = null;
	public System.Action _OnClickClose = null;

	public UIWidget _Body = null;

	/// <summary>
	/// The first lookup scans the scene with FindObjectOfType, and later reads reuse the cached
	/// root.
	/// </summary>
	private UIRoot _uiRootCache = null;
	public UIRoot _UiRoot
	{
		get
		{
			if(_uiRootCache == null)
			{
				_uiRootCache = (UIRoot)FindObjectOfType(typeof(UIRoot));
			}
			return _uiRootCache;
		}
	}



    [SerializeField]
    private float _ContentMoveX;

    /// <summary>
    /// contentの移動にかける時間
    /// </summary>
    [SerializeField]
    private float _ContentMoveTime;

    /// <summary>
    /// 中身を移動させてopenするか
    /// </summary>
    [SerializeField]
    private bool _ContentMoveInFlag;

    /// <summary>
    /// ダイアログを開くときの中身のイージング
    /// </summary>
    [SerializeField]
    private LeanTweenType _ContentMoveInTweenType;

    /// <summary>
    /// ダイアログを閉じるときの中身のイージング
    /// </summary>
    [SerializeField]
    private LeanTweenType _ContentMoveOutTweenType;

    /// <summary>
    /// アルファだけを操作するか
    /// </summary>
    [SerializeField]
    private bool _ContentAlphaOnlyFlag;

	/// <summary>
	/// ダイアログを開くときのアルファ操作
	/// </summary>
	[SerializeField]
	private bool _DialogMoveInAlphaFlag;

	/// <summary>
	/// ダイアログを開くときのスケール操作
	/// </summary>
	[SerializeField]
	private bool _DialogMoveInScaleFlag;

	/// <summary>
	/// ダイアログを閉じるときのアルファ操作
	/// </summary>
	[SerializeField]
	private bool _DialogMoveOutAlphaFlag;

	/// <summary>
	/// ダイアログを閉じるときのスケール操作
	/// </summary>
	[SerializeField]
	private bool _DialogMoveOutScaleFlag;

	protected override void AwakeRun()
	{
		base.AwakeRun();

		_UIButtonDic["btn_yes"].SetOnClick(OnClickYes, false, false);
		_UIButtonDic["btn_no"].SetOnClick(OnClickNo, false, false);

		_UIPanel = GetComponent<UIPanel>();

        // とりあえずd-buyを考慮して10Offsetしておく
        if(DialogManager.lastDialog)
        {
            _UIPanel.depth = DialogManager.lastDialog._UIPanel.depth +10;
        }

		// The close button starts hidden; no code here turns it back on.
		_UIButtonDic["btn_close"].gameObject.SetActive(false);
	}

	public void SetShowCloseButton(bool aActive)
	{
	}
	public void SetShowCloseOneButton(bool aActive)
	{
	}

    public void Open(
        string aTitle, string aBody, string aYesBtnLabel, string aNoBtnLabel,
        System.Action aOnClickYes = null, System.Action aOnClickNo = null, System.Action aOnClickClose = null,
        bool aHideNoButton = false)
    {
		// An inactive dialog cannot show, so the close callback is run at once and nothing else
		// happens.
		if(!isActiveAndEnabled && aOnClickClose != null)
		{
			aOnClickClose();
			return;
		}

		if(PlayerCharacter.LocalPlayer != null)
		{
			PlayerCharacter.LocalPlayer.dontMove = true;
		}

        _UILabelDic["lbl_title"].text = aTitle;
        _UILabelDic["lbl_body"].text = aBody;

        _UILabelDic["lbl_btn_yes"].text = aYesBtnLabel;
        _UILabelDic["lbl_btn_no"].text = aNoBtnLabel;

        _OnClickYes = aOnClickYes;
        _OnClickNo = aOnClickNo;
        _OnClickClose = aOnClickClose;

		// The back-button binding is deferred by WaitThenCallbackRoutine. Its handler prefers the
		// close callback, then the no callback, and otherwise adds a handler that closes the
		// dialog with backButtonFlag true.
		this.WaitThenCallbackRoutine(1, () =>
		{
			if(aOnClickClose != null)
			{
				SingletonMonoBehaviour<InputManager>.instance.
					SetAndroidBackButtonDelegate(aOnClickClose);
			}
			else if(aOnClickNo != null)
			{
				SingletonMonoBehaviour<InputManager>.instance.
					SetAndroidBackButtonDelegate(aOnClickNo);
			}
			else
			{
				SingletonMonoBehaviour<InputManager>.instance.
					AddAndroidBackButtonDelegate(() =>
					{
						Close(true);
					});
			}
		});

		// The yes button is hidden only when there is neither a callback nor a label, so a label
		// alone keeps it visible.
		if(_OnClickYes == null && string.IsNullOrEmpty(aYesBtnLabel))
		{
			_UIButtonDic["btn_yes"].gameObject.SetActive(false);
		}
		else
		{
			_UIButtonDic["btn_yes"].gameObject.SetActive(true);
		}

		// This method only hides the no button and never re-activates it.
		if(aHideNoButton)
		{
			_UIButtonDic["btn_no"].gameObject.SetActive(false);
		}

		// Requests a grid re-layout, because the visible button set may have changed.
		_UIGridDic["grid"].repositionNow = true;

		SetActiveTransition(true);
    }

	public void Close(bool backButtonFlag = false)
	{
		if(PlayerCharacter.LocalPlayer != null)
		{
			PlayerCharacter.LocalPlayer.dontMove = false;
		}

		// Removing this dialog first makes the count checks below see only the dialogs still open.
		SingletonExecInEdit<DialogManager>.instance._DialogList.Remove(this);

		SetActiveTransition(false);

		// The appended handler destroys the object after the out-transition callback fires, which
		// keeps the close animation visible.
		onClose += () =>
		{
			Destroy(gameObject);
		};
		// ダイアログリストが空かつTownUIManagerがいたら(ここのシーンでのダイアログ一括制御)
		if(SingletonMonoBehaviour<TownUIManager>.hasInstance && SingletonExecInEdit<DialogManager>.instance._DialogList.Count == 0
			&& SingletonMonoBehaviour<TownUIManager>.instance._UIBodyCur != null)
		{
			// ダイアログが一つもなかったらActiveボディに戻る
			SingletonMonoBehaviour<InputManager>.instance.
				SetAndroidBackButtonDelegate(() =>
				{
					SingletonMonoBehaviour<TownUIManager>.instance.Back(true, false);
				});
		}
		else if(SingletonMonoBehaviour<TownUIManager>.hasInstance &&
			SingletonExecInEdit<DialogManager>.instance._DialogList.Count == 0
			&& SingletonMonoBehaviour<TownUIManager>.instance._UIBodyCur == null)
		{
			// In town with no current UI body, the back button goes to the title dialog.
			SingletonMonoBehaviour<InputManager>.instance.
				SetAndroidBackButtonDelegate(SingletonMonoBehaviour<TownUIManager>.instance.
					GoTitleDialog);
		}
		// ブロードキャストマップシーン
		else if(SingletonPhotonMonoBehaviour<BattleMapScene>.hasInstance == true
			&& SingletonExecInEdit<DialogManager>.instance._DialogList.Count == 0)
		{
			// On the broadcast map, the back button opens the map menu. It re-checks the instance
			// because the scene may be gone by the time the button is pressed.
			SingletonMonoBehaviour<InputManager>.instance.
				SetAndroidBackButtonDelegate(() =>
			{
					if(SingletonPhotonMonoBehaviour<BattleMapScene>.hasInstance == true)
					{
					SingletonPhotonMonoBehaviour<BattleMapScene>.instance.OpenMenu();
					}
			});
		}
		else if(SceneManager._isBattleScene == true && SingletonExecInEdit<DialogManager>.instance._DialogList.Count == 0)
		{
			// In a battle scene, the back button opens the stage menu, again only if BattleStage
			// still exists.
			SingletonMonoBehaviour<InputManager>.instance.
				SetAndroidBackButtonDelegate(() =>
			{
				if(SingletonPhotonMonoBehaviour<BattleStage>.hasInstance == true)
				{
					SingletonPhotonMonoBehaviour<BattleStage>.instance.ShowMenuDialog();
				}
			});
		}

		// When the close did not come from the back button, UnsetAndroidBackButtonDelegate is
		// called after the assignments above.
		if(backButtonFlag == false)
		{
			SingletonMonoBehaviour<InputManager>.instance.UnsetAndroidBackButtonDelegate();
		}
	}

	public void OnClickClose()
	{
		// The callback is cleared after one use, so a repeated click cannot run it twice.
		if(_OnClickClose != null)
		{
			_OnClickClose();
			_OnClickClose = null;
		}

		if(_AutoCloseClose == true)
		{
			// Only the close path plays a sound here, and only when it actually closes.
			SingletonMonoBehaviour<SoundManager>.instance.
				PlaySE(1, 2, 0f, false, -1, 0.05f);

			Close();
		}
	}
	public void OnClickYes()
	{
		if(_OnClickYes != null)
		{
			_OnClickYes();
			_OnClickYes = null;
		}

		if(_AutoCloseYes == true)
		{
			Close();
		}
	}
	public void OnClickNo()
	{
		if(_OnClickNo != null)
		{
			_OnClickNo();
			_OnClickNo = null;
		}

		if(_AutoCloseNo == true)
		{
			Close();
		}
	}
	protected override void LateUpdateRun()
	{
		// With two children under _Body, the child that is not lbl_body is treated as custom
		// content. Its "dialog_height" marker sets the body height.
		if(_Body.transform.childCount == 2)
		{
			Transform childTra = _Body.transform.GetChild(0);
			if(childTra == _UILabelDic["lbl_body"].transform)
			{
				childTra = _Body.transform.GetChild(1);
			}

			// The marker's world y is doubled and then converted back by dividing by the root
			// scale. For example, y 0.5 with scale 0.0025 gives 1.0 / 0.0025 = 400.
			float height = childTra.Find("dialog_height").position.y * 2f;
			
			_Body.height = (int)(height / UIRootScale.scale.x);

			// Custom content replaces the text, so the body and title are blanked every late
			// update.
			_UILabelDic["lbl_body"].text = string.Empty;
			_UILabelDic["lbl_title"].text = string.Empty;
		}
		else
		{
			// Without custom content, the body simply follows the body label's height.
			_Body.height = _UILabelDic["lbl_body"].height;
		}
	}

	protected override void TransitionCustomOpen(bool aDontTransit = false)
	{
		base.TransitionCustomOpen(aDontTransit);

		// With no animation, the final state is applied in a deferred callback. _TweenCnt is
		// raised once and OnTweenComplete is called after a zero wait, so completion is still
		// reported as it would be for a tween.
		if(aDontTransit == true)
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(() =>
			{
				if(_UIPanelAlpha)
				{
					_UIPanelAlpha.alpha = 1f;
				}
				else
				{
					_UIWidgetAlpha.alpha = 1f;
				}

				gameObject.transform.SetLocalScaleY(1f);
				_TweenCnt++;
				SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0, OnTweenComplete);
			});
		}
		else
		{
			if(_UIPanelAlpha)
			{
				_UIPanelAlpha.alpha = 1f;
			}
			else
			{
				_UIWidgetAlpha.alpha = 1f;
			}

			// Every tween started below raises _TweenCnt before it starts, so each OnTweenComplete
			// call has a matching count.
			if(_DialogMoveInAlphaFlag)
			{
				_TweenCnt++;
				_UIPanelAlpha.alpha = gAlphaOut;
				LeanTween.value(gameObject, (val) =>
				{
					_UIPanelAlpha.alpha = val;
				}, gAlphaOut, 1f, gAlphaTime).setOnComplete(OnTweenComplete);
			}
				// The scale tween runs even when the alpha flag is off; the two flags are
				// independent.
				if(_DialogMoveInScaleFlag)
				{
					_TweenCnt++;
					transform.SetLocalScaleY(gVerticalScaleOut);

					LeanTween.scaleY(gameObject, 1f, gVerticalScaleTime).setOnComplete(OnTweenComplete);
				}
			

			// Each of the three widgets counts as its own tween. Each fades in and slides in after
			// gVerticalScaleTime, so the content appears once the vertical scale-in is done.
			if(_ContentMoveInFlag)
			{
				var grid = _UIGridDic["grid"];
				var gridWidget = grid.gameObject.GetComponent<UIWidget>();
				UIWidget[] widgetList = new UIWidget[]{
					_Body, gridWidget, _UILabelDic["lbl_title"]};

				widgetList.Each(w =>
				{
					_TweenCnt++;

					if(!_ContentAlphaOnlyFlag)
					{
						w.transform.SetLocalPositionX(-_ContentMoveX);
					}

					w.alpha = 0f;
					LeanTween.value(w.gameObject, (val) =>
					{
						if(!_ContentAlphaOnlyFlag)
						{
							// val runs from 0 to 1. With _ContentMoveX 100 and val 0.5, x is -50,
							// so the content slides in from the left to 0.
							float x = Mathf.Lerp(-_ContentMoveX, 0f, val);
							w.transform.SetLocalPositionX(x);
						}

						w.alpha = val;
					} , 0f, 1f, _ContentMoveTime).setEase(_ContentMoveInTweenType)
							.setDelay(gVerticalScaleTime).setOnComplete(OnTweenComplete);
				});
			}
		}
	}
	protected override void TransitionCustomClose(bool aDontTransit = false)
	{
		base.TransitionCustomClose(aDontTransit);

		// This mirrors the open path, with alpha set to gAlphaOut and scale Y set to 0.
		if(aDontTransit == true)
		{
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(() =>
			{
				if(_UIPanelAlpha)
				{
					_UIPanelAlpha.alpha = gAlphaOut;
				}
				else
				{
					_UIWidgetAlpha.alpha = gAlphaOut;
				}

				gameObject.transform.SetLocalScaleY(0f);
				_TweenCnt++;
				SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0, OnTweenComplete);
			});
		}
		else
		{
			if(_DialogMoveOutAlphaFlag)
			{
				_TweenCnt++;
				_UIPanelAlpha.alpha = 1f;
				LeanTween.value(gameObject, (val) =>
				{
					_UIPanelAlpha.alpha = val;
				}, 1f, gAlphaOut, gAlphaTime).setOnComplete(OnTweenComplete);
			}
				if(_DialogMoveOutScaleFlag)
				{
					_TweenCnt++;
					// The scale-out waits _ContentMoveTime so the content fade-out finishes before
					// the panel collapses.
					LeanTween.scaleY(gameObject, 0f, gVerticalScaleTime).setDelay(_ContentMoveTime).setOnComplete(OnTweenComplete);
				}
			

			// On close, the content tween always runs; no flag turns it off.
			var grid = _UIGridDic["grid"];
			var gridWidget = grid.gameObject.GetComponent<UIWidget>();
			UIWidget[] widgetList = new UIWidget[]{
					_Body, gridWidget, _UILabelDic["lbl_title"]};
			
			widgetList.Each(w =>
			{
				_TweenCnt++;

				if(!_ContentAlphaOnlyFlag)
				{
					w.transform.SetLocalPositionX(0f);
				}

				w.alpha = 1f;
				LeanTween.value(w.gameObject, (val) =>
				{
					if(!_ContentAlphaOnlyFlag)
					{
						// Content slides from 0 toward +_ContentMoveX while alpha falls as 1 -
						// val, so it leaves to the right.
						float x = Mathf.Lerp(0f, _ContentMoveX, val);
						w.transform.SetLocalPositionX(x);
					}
					w.alpha = 1f - val;
				}, 0f, 1f, _ContentMoveTime).setEase(_ContentMoveOutTweenType).setOnComplete(OnTweenComplete);
			});
		}
	}
}
