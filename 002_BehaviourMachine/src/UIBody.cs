/*
 * A panel that lives under a UIBodyManager. Open instantiates the _GoInstantiate prefab as a child
 * named "body" and fades this panel in. It fades out every other active sibling in the parent's
 * dictionary and records itself as TownUIManager's current body. Close clears that record and
 * restores the town background, the town scene and the full skeleton display. Back only fades out
 * and clears the record.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(UIFade))]
public abstract class UIBody : UICollecter2
{
	public GameObject _GoInstantiate;
	public Action<object> _ChoiceCallBack;
	bool _Instantiate;
	UIFade _UIFade;
	UIBodyManager _UIBodyManager;

	/// <summary>
	/// The manager is fetched once from the parent and cached, so a body must sit directly under a
	/// UIBodyManager.
	/// </summary>
	public UIBodyManager uiBodyManager
	{
		get
		{
			if (!_UIBodyManager)
			{
				_UIBodyManager = transform.parent.GetComponent<UIBodyManager>();
			}
			return _UIBodyManager;
		}
	}

	protected override void UpdateEdit()
	{
		// Keeps this object's name in step with the prefab name while editing.
		name = _GoInstantiate.name;
	}

	protected override void AwakeRun()
	{
		// Every body starts inactive. The deactivation happens before base.AwakeRun.
		gameObject.SetActive(false);

		base.AwakeRun ();
	}

	//そのパネルが開いたら呼ばれます
	protected virtual void OnOpen()
	{

	}

	//そのパネルが最初に開いたら一回だけ呼ばれます
	protected virtual void OnOpenFirst()
	{
		
	}

	public void Open(bool aInitial = false)
	{	
		bool aOpenFirst = false;

		// _Instantiate becomes true only for the Area, Quest, Reward and Rank panels. Every other
		// panel instantiates a fresh child and runs OnOpenFirst on each Open.
		if (!_Instantiate)
		{
			_UIFade = GetComponent<UIFade>();

			GameObject aGo;
			aGo = (GameObject)Instantiate(_GoInstantiate);
			aGo.name = "body";
			aGo.transform.parent = transform;
			aGo.transform.localPosition = gameObject.transform.localPosition;
			aGo.transform.localEulerAngles = gameObject.transform.localEulerAngles;
			aGo.transform.localScale = gameObject.transform.localScale;

			aGo.SetLayerRecursively(LayerMask.NameToLayer("TransparentFX"));

			if(gameObject.name == UIBodySet.instance.Area.name
			   || gameObject.name == UIBodySet.instance.Quest.name
			   || gameObject.name == UIBodySet.instance.Reward.name
			   || gameObject.name == UIBodySet.instance.Rank.name)
				_Instantiate = true;

			SetDic();

			aOpenFirst = true;

		}

		// aBack is never set true here. So this panel's fade-in callback hides the background
		// object and shows only the player's own skeleton.
		bool aBack = false;

		foreach(KeyValuePair<string, UIBody> aKeyValue in uiBodyManager._UIBodyDic)
		{
			if (aKeyValue.Value == this)
			{
				if (!aBack)
				{
					aKeyValue.Value._UIFade.Open(() => {
						SingletonExecInEdit<BackgroundManager>.instance._CurrentObj.SetActive(false);
						PlayerSkeletonPool.showSkeletonMode = PlayerSkeletonPool.ShowSkeletonMode.self_only;
					}, false);
				}
				else
				{
					aKeyValue.Value._UIFade.Open(() => {
					}, false);
				}

				continue;
			}
			// Any sibling that is still active is faded out, so only one body is shown at a time.
			if (aKeyValue.Value.gameObject.activeSelf)
			{
				aKeyValue.Value.CloseByOpen();
			}
		}
		SingletonMonoBehaviour<TownUIManager>.instance._UIBodyCur = this;

		// The local player is frozen while a panel is open.
		if (PlayerCharacter.LocalPlayer)
		{
			PlayerCharacter.LocalPlayer.dontMove = true;
		}

		// An initial open hides the background and switches skeletons straight away, without
		// waiting for the fade callback.
		if(aInitial)
		{
			SingletonExecInEdit<BackgroundManager>.instance._CurrentObj.SetActive(false);
			PlayerSkeletonPool.showSkeletonMode = PlayerSkeletonPool.ShowSkeletonMode.self_only;
		}
		
		if(aOpenFirst)
		{
			OnOpenFirst();
		}
		
		OnOpen();
	}

	void CloseByOpen()
	{
		_UIFade.Close(() => {
		}, false);
	}

	void OpenByBack()
	{
		_UIFade.Open(() => {
		}, false);
	}
	
	/// <summary>
	/// aOnClose is handed to the fade-out, while the scene state is restored at once.
	/// </summary>
	public void Close(Action aOnClose = null)
	{
		_UIFade.Close(aOnClose, false);
		SingletonMonoBehaviour<TownUIManager>.instance._UIBodyCur = null;
		SingletonExecInEdit<BackgroundManager>.instance._CurrentObj.SetActive(true);
		SingletonPhotonMonoBehaviour<TownScene>.instance.gameObject.SetActive(true);
		
		PlayerSkeletonPool.showSkeletonMode = PlayerSkeletonPool.ShowSkeletonMode.show_all;
	}

	/// <summary>
	/// Unlike Close, the background, town scene and skeleton mode are not touched.
	/// </summary>
	public void Back()
	{
		_UIFade.Close(() => {
		}, false);

		SingletonMonoBehaviour<TownUIManager>.instance._UIBodyCur = null;
	}
}
