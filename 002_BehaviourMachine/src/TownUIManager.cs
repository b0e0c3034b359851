/*
 * Runs the town menu's shared header, footer and buttons around whichever UIBodyManager panel is
 * open. Start finds the child widgets by path and wires the back, close, exec and shop buttons.
 * Open forwards to the named body manager. Back and Close both end in CloseInternal, which fades
 * out the current body, restores the world UI hidden behind the menu and clears the per-panel
 * callbacks. Panels customise the buttons through SetExecButton, SetBackButton, SetOnCloseAll and
 * the plus/minus setters, while LateUpdate applies the requested exec-button look, toggles the
 * input blocker and fires hold-repeat callbacks.
 */
#define _DEBUGLOGFATAL
using System;
using System.Collections.Generic;
using UnityEngine;

public class TownUIManager : SingletonMonoBehaviour<TownUIManager>
{
	/// <summary>
	/// Exec button look requested by the Show, HalfAlpha and Hide methods; only LateUpdate applies
	/// it to the switcher, so the last request in a frame wins.
	/// </summary>
	private enum ButtonState
	{
		hideExecButton,
		halfAlphaButton,
		ShowExecButton
	}

	public UIButton _UIButtonClose;

	public UIButton _UIButtonBack;

	public UIButton _UIButtonExec;

	public UIWidget _UIButtonExecWidget;

	public BoxCollider _UIButtonExecCollider;

	public SwitcherRoot _UIButtonExecSwitcherRoot;

	public UILabel _UIButtonDisabledExecLabel;

	public UIButton _UIButtonPlus;

	public UIButton _UIButtonMinus;

	public UILabel _UILabelTitle;

	public UILabel _UILabelInfo;

	public UILabel _UILabelExecButton;

	public GameObject _PanelTownMenu;

	public GameObject _FukidashiRoot;

	public GameObject _Footer_Shop_Root;

	public UIButton _UIButtonShop1;

	public UIButton _UIButtonShop2;

	public UIFade _UIFade;

	public UITexture _UITextureBG;

	public GameObject _UIBase;

	public GameObject _HeaderStatus;

	public GameObject _GoHeader;

	public GameObject _GoFooter;

	public UIBody _UIBodyCur;

	public Action _OnCloseAll;

	public Action _OnClickBack;

	public Action _OnClickExec;

	/// <summary>
	/// Run in order and then emptied by the default path of Back.
	/// </summary>
	private List<Action> _OnClickBackList = new List<Action>();

	/// <summary>
	/// Holds callbacks added while Back is looping over _OnClickBackList, so that list is not
	/// changed mid-loop; they become the active list once the loop ends.
	/// </summary>
	private List<Action> _OnClickBackListReq = new List<Action>();

	/// <summary>
	/// Defaults to hideExecButton, the enum's first value, so the exec button stays hidden until a
	/// show call.
	/// </summary>
	private ButtonState buttonState;

	/// <summary>
	/// True only inside the default path of Back, from before CloseInternal until the queued
	/// requests have been moved.
	/// </summary>
	private bool _BackButtonFlag;

	/// <summary>
	/// Objects currently in transition; while any remain, LateUpdate keeps _Blocker active.
	/// </summary>
	public List<GameObject> _GoTransitionList = new List<GameObject>();

	public GameObject _Blocker;

	public UIBtn _UIBtnCurPressed;

	public UIBtn _UIBtnLastPressed;

	public List<UIBodyManager> _UIBodyManagerList = new List<UIBodyManager>();

	private Action<int> _OnHoldPlus;

	private Action<int> _OnHoldMinus;

	public Color _ColorMinus = Color.white;

	public Color _ColorPlus = Color.white;

	public Color _ColorChange = Color.white;

	public Color _ColorError = Color.white;

	/// <summary>
	/// -1 means not holding; from 0 upward it counts LateUpdate frames since the long press began.
	/// </summary>
	public int _PlusCnt = -1;

	public int _MinusCnt = -1;

	/// <summary>
	/// Length in seconds of each NPC fade tween.
	/// </summary>
	private float npcFeedTime = 0.3f;

	/// <summary>
	/// Uses activeInHierarchy, so this is also false when a parent of UI_Base is inactive.
	/// </summary>
	public bool isUIOpen
	{
		get
		{
			return _UIBase.activeInHierarchy;
		}
	}

	/// <summary>
	/// Order matters: _UIBase must exist before UIFade is added to it, and _UIButtonExec before its
	/// widget, switcher and collider are derived from it.
	/// </summary>
	private void Start()
	{
		_UIBase = base.transform.Find("UI_Base").gameObject;
		// The base starts hidden, so isUIOpen reads false until something activates it.
		_UIBase.gameObject.SetActive(false);
		_UIFade = _UIBase.AddComponent<UIFade>();
		_Blocker = base.transform.Find("blocker").gameObject;
		_UIButtonBack = base.transform.Find("UI_Base/Panel_Footer/info/btn_back").GetComponent<UIButton>();
		_UIButtonBack.SetOnClick(delegate
		{
			Back();
		});
		_UIButtonClose = base.transform.Find("UI_Base/Panel_Header_Title/btn_town").GetComponent<UIButton>();
		_UIButtonClose.SetOnClick(delegate
		{
			Close();
		});
		_UIButtonExec = base.transform.Find("UI_Base/Panel_Footer/parts_Btn_Decide/Abled/btn_root/spr_Abled_btn").GetComponent<UIButton>();
		_UILabelExecButton = base.transform.Find("UI_Base/Panel_Footer/parts_Btn_Decide/Abled/btn_root/lbl_Abled_btn").GetComponent<UILabel>();
		_UIButtonDisabledExecLabel = base.transform.Find("UI_Base/Panel_Footer/parts_Btn_Decide/Disabled/lbl_Disabled_btn").GetComponent<UILabel>();
		_UIButtonExec.SetOnClick(Exec);
		// Climbs three parents from the sprite (btn_root, Abled, parts_Btn_Decide) to reach the
		// widget that holds the Abled/Disabled switcher; re-nesting these objects breaks the
		// lookup.
		_UIButtonExecWidget = _UIButtonExec.gameObject.transform.parent.parent.parent.gameObject.GetComponent<UIWidget>();
		_UIButtonExecSwitcherRoot = _UIButtonExecWidget.gameObject.GetComponent<SwitcherRoot>();
		_UIButtonExecCollider = _UIButtonExec.gameObject.GetComponent<BoxCollider>();
		_UIButtonExecSwitcherRoot.Activate("Abled");
		_Footer_Shop_Root = base.transform.Find("UI_Base/Panel_Footer/shop_btn_root").gameObject;
		_UIButtonShop1 = base.transform.Find("UI_Base/Panel_Footer/shop_btn_root/shop_btn_1").GetComponent<UIButton>();
		_UIButtonShop2 = base.transform.Find("UI_Base/Panel_Footer/shop_btn_root/shop_btn_2").GetComponent<UIButton>();
		_UIButtonShop1.SetOnClick(Panel_Shop.OpenCorestoneAgreement);
		_UIButtonShop2.SetOnClick(Panel_Shop.OpenSpecificTrade);
		HideFooterShop();
		_UIButtonPlus = base.transform.Find("UI_Base/Panel_Footer/btn_plus").GetComponent<UIButton>();
		_UIButtonMinus = base.transform.Find("UI_Base/Panel_Footer/btn_minus").GetComponent<UIButton>();
		_UILabelTitle = base.transform.Find("UI_Base/Panel_Header_Title/Title_root/title/Label_title").GetComponent<UILabel>();
		_UILabelInfo = base.transform.Find("UI_Base/Panel_Footer/info/help_root/Label_info").GetComponent<UILabel>();
		_UITextureBG = base.transform.Find("UI_Base/Panel_UI_Bg/BG_Texture").GetComponent<UITexture>();
		// Passing true includes inactive children, so panels hidden at start can still be found by
		// name.
		_UIBodyManagerList.AddRange(GetComponentsInChildren<UIBodyManager>(true));
		_GoHeader = base.transform.Find("UI_Base/Panel_Header_Title").gameObject;
		_GoFooter = base.transform.Find("UI_Base/Panel_Footer").gameObject;
		// With no panel open, the Android back button opens the return-to-title dialog; Open and
		// GoToOther replace this handler and CloseInternal puts it back.
		SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackButtonDelegate(GoTitleDialog);
	}

	/// <summary>
	/// The first button loads the title scene. The second button and the third handler both close
	/// the dialog and re-register this method, so the next back press asks again.
	/// </summary>
	public void GoTitleDialog()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2, 0f, false, -1, 0.05f);
		DialogManager.OpenDialogTwoButton("ゲーム終了", "タイトル画面に戻ります、よろしいですか？ ", "はい", "いいえ", delegate
		{
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
			SceneManager.LoadTitleScene();
		}, delegate
		{
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2, 0f, false, -1, 0.05f);
			DialogManager.Close();
			SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackButtonDelegate(GoTitleDialog);
		}, delegate
		{
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2, 0f, false, -1, 0.05f);
			DialogManager.Close();
			SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackButtonDelegate(GoTitleDialog);
		});
	}

	private void LateUpdate()
	{
		switch (buttonState)
		{
		case ButtonState.hideExecButton:
			_UIButtonExecSwitcherRoot.gameObject.SetActive(false);
			break;
		case ButtonState.halfAlphaButton:
			_UIButtonExecSwitcherRoot.gameObject.SetActive(true);
			_UIButtonExecSwitcherRoot.Activate("Disabled");
			break;
		case ButtonState.ShowExecButton:
			_UIButtonExecSwitcherRoot.gameObject.SetActive(true);
			_UIButtonExecSwitcherRoot.Activate("Abled");
			break;
		}
		// The blocker stays up while any object registered through SetBlocker is still listed.
		if (_GoTransitionList.Count == 0)
		{
			_Blocker.SetActive(false);
		}
		else
		{
			_Blocker.SetActive(true);
		}
		// Hold repeat: a long press sets the counter to 0, each frame adds one, and every 4th
		// frame the callback gets _PlusCnt/30+1, so the step grows with hold time: frames 4 to 28
		// pass 1, 32 to 56 pass 2, 60 passes 3 and 120 passes 5.
		if (_PlusCnt != -1)
		{
			_PlusCnt++;
			if (_PlusCnt == 240)
			{
				_PlusCnt = 240;
			}
			if (_PlusCnt % 4 == 0)
			{
				// Invoked without a null check, so SetPlusButton must have supplied the callback
				// before a long press.
				_OnHoldPlus(_PlusCnt / 30 + 1);
			}
		}
		if (_MinusCnt != -1)
		{
			_MinusCnt++;
			if (_MinusCnt == 240)
			{
				_MinusCnt = 240;
			}
			if (_MinusCnt % 4 == 0)
			{
				_OnHoldMinus(_MinusCnt / 30 + 1);
			}
		}
		// When input stops, both counters return to -1, which ends repeating even if no release
		// event arrived.
		if (!SingletonMonoBehaviour<InputManager>.instance.isInput)
		{
			_PlusCnt = -1;
			_MinusCnt = -1;
		}
	}

	/// <summary>
	/// Linear search by GameObject name; the first match wins and null comes back when none
	/// matches.
	/// </summary>
	public UIBodyManager GetBodyManager(string aBodyManagerName)
	{
		for (int i = 0; i < _UIBodyManagerList.Count; i++)
		{
			if (_UIBodyManagerList[i].name == aBodyManagerName)
			{
				return _UIBodyManagerList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// aGotoOther true skips the close sound and is handed to the fade; GoToOther uses it to chain
	/// into another panel.
	/// </summary>
	public void Close(bool aGotoOther = false)
	{
		if (!aGotoOther)
		{
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2, 0f, false, -1, 0.5f);
		}
		CloseInternal(aGotoOther);
	}

	/// <summary>
	/// The exec look changes on the next LateUpdate. Exec calls this callback without a null check,
	/// so it must be set before the button can be pressed.
	/// </summary>
	public void SetExecButton(string aButtonLabel, Action aOnClickExec)
	{
		ShowExecButton();
		_OnClickExec = aOnClickExec;
		_UILabelExecButton.text = aButtonLabel;
	}

	/// <summary>
	/// One-shot override: when set, Back runs it and clears it instead of closing anything;
	/// CloseInternal also clears it.
	/// </summary>
	public void SetBackButton(Action aOnClickBack)
	{
		_OnClickBack = aOnClickBack;
	}

	public void SetOnCloseTownButton(Action backAction)
	{
		// Replaces the header town button's click handler; SetOnCloseTownButtonReset restores the
		// default Close.
		_UIButtonClose.SetOnClick(backAction);
	}

	public void SetOnCloseTownButtonReset()
	{
		_UIButtonClose.SetOnClick(delegate
		{
			Close();
		});
	}

	public void SetOnCloseAll(Action aOnCloseAll)
	{
		_OnCloseAll = aOnCloseAll;
	}

	public void ShowExecButton()
	{
		// Puts the button's colour state back to Normal at once, so it does not keep a pressed or
		// hover tint when shown.
		_UIButtonExec.SetState(UIButtonColor.State.Normal, true);
		buttonState = ButtonState.ShowExecButton;
	}

	public void HalfAlphaExecButton()
	{
		_UIButtonExec.SetState(UIButtonColor.State.Normal, true);
		buttonState = ButtonState.halfAlphaButton;
	}

	public void HalfAlphaExecButton(string aButtonLabel)
	{
		// Writes the Disabled variant's own label, separate from the one SetExecButton sets.
		_UIButtonDisabledExecLabel.text = aButtonLabel;
		HalfAlphaExecButton();
	}

	public void HideExecButton()
	{
		buttonState = ButtonState.hideExecButton;
	}

	public void DisableExecButton()
	{
		// Acts on the button itself and is independent of the visual switch driven by buttonState.
		_UIButtonExec.SetDisable(true);
	}

	public void EnableExecButton()
	{
		_UIButtonExec.SetDisable(false);
	}

	public void ShowBackButton()
	{
		// Back and the header close button are toggled together; Back returns early while the back
		// button is disabled unless isForce is set.
		_UIButtonBack.isEnabled = true;
		_UIButtonClose.isEnabled = true;
	}

	public void HideBackButton()
	{
		_UIButtonBack.isEnabled = false;
		_UIButtonClose.isEnabled = false;
	}

	/// <summary>
	/// Three paths: ignored when the back button is disabled and isForce is false; a pending
	/// _OnClickBack runs once and ends the call; otherwise the current body closes and the queued
	/// back callbacks run. When se is true a sound effect plays.
	/// </summary>
	public void Back(bool se = true, bool isForce = false)
	{
		if (!_UIButtonBack.isEnabled && !isForce)
		{
			return;
		}
		// Raised now and lowered by a GameCoreRoot timer half a second later.
		Panel_TownMenu.gClickMenu = true;
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0.5f, delegate
		{
			Panel_TownMenu.gClickMenu = false;
		});
		if (_OnClickBack != null)
		{
			if (se)
			{
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2, 0f, false, -1, 0.5f);
			}
			_OnClickBack();
			_OnClickBack = null;
			return;
		}
		// Raised before CloseInternal, so callbacks it triggers, such as _OnCloseAll, also land in
		// the request list.
		_BackButtonFlag = true;
		if (_UIBodyCur != null)
		{
			CloseInternal();
			if (se)
			{
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2, 0f, false, -1, 0.05f);
			}
		}
		for (int i = 0; i < _OnClickBackList.Count; i++)
		{
			_OnClickBackList[i]();
		}
		// Callbacks queued during this Back become the list for the next Back.
		_OnClickBackList.Clear();
		_OnClickBackList.AddRange(_OnClickBackListReq.ToArray());
		_OnClickBackListReq.Clear();
		_BackButtonFlag = false;
	}

	/// <summary>
	/// Shared close path for Close and Back. It fades the UI base and current body, hides
	/// plus/minus, clears the static icon handlers and gacha selection, restores the world UI and
	/// runs _OnCloseAll.
	/// </summary>
	private void CloseInternal(bool aGotoOther = false)
	{
		_UIFade.Close(delegate
		{
		}, aGotoOther);
		if (_UIBodyCur != null)
		{
			_UIBodyCur.Close(delegate
			{
				// The local player may be absent; movement is re-enabled only when it exists, once
				// the body finishes closing.
				if ((bool)PlayerCharacter.LocalPlayer)
				{
					PlayerCharacter.LocalPlayer.dontMove = false;
				}
			});
		}
		_UIButtonPlus.gameObject.SetActive(false);
		_UIButtonMinus.gameObject.SetActive(false);
		parts_equip_icon.ClearButtonFunc();
		parts_skill_icon.ClearButtonFunc();
		parts_material_icon.ClearButtonFunc();
		parts_etc_icon.ClearButtonFunc();
		Panel_Gacha._NowSelectInfoSet = null;
		if ((bool)parts_chat_new_ui.instance)
		{
			parts_chat_new_ui.instance.SetClose();
		}
		ShowBackOfUI();
		if (_OnCloseAll != null)
		{
			_OnCloseAll();
		}
		// Cleared after _OnCloseAll runs. GoToOther's handler defers its work by 0.25 s, so the
		// SetBackButton it makes later is not wiped here.
		_OnClickBack = null;
		_OnCloseAll = null;
		_OnClickExec = null;
		// No panel remains open, so Android back returns to the title dialog.
		SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackButtonDelegate(GoTitleDialog);
	}

	/// <summary>
	/// Switches panels by closing the current one and opening aBodyManagerNameGo 0.25 s after the
	/// close starts. aOnFadeOutDone runs at once, before closing, and aOnFadeInDone runs 0.26 s
	/// after Open. The 1 s blocker covers both delays (0.51 s). A non-empty aBodyManagerNameFrom
	/// makes both back routes return there through GoToOther with an empty source, so the return
	/// trip sets no further back route.
	/// </summary>
	public void GoToOther(string aBodyManagerNameGo, string aBodyManagerNameFrom, Action aOnFadeInDone = null, Action aOnFadeOutDone = null)
	{
		Debug.LogError("GotoOther");
		SingletonExecInEdit<UiManager>.instance.SetBlocker(true);
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(1f, delegate
		{
			SingletonExecInEdit<UiManager>.instance.SetBlocker(false);
		});
		// Android back does nothing during the switch; Open or the source-panel branch below
		// restores a handler.
		SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackButtonDelegate(delegate
		{
		});
		if (aOnFadeOutDone != null)
		{
			aOnFadeOutDone();
		}
		SingletonMonoBehaviour<TownUIManager>.instance.SetOnCloseAll(delegate
		{
			SingletonMonoBehaviour<TownUIManager>.instance.WaitThenCallbackRoutine(0.25f, delegate
			{
				SingletonMonoBehaviour<TownUIManager>.instance.Open(aBodyManagerNameGo, true);
				if (!string.IsNullOrEmpty(aBodyManagerNameFrom))
				{
					SingletonMonoBehaviour<TownUIManager>.instance.SetBackButton(delegate
					{
						GoToOther(aBodyManagerNameFrom, string.Empty);
					});
					SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackButtonDelegate(delegate
					{
						SingletonMonoBehaviour<TownUIManager>.instance.Back();
					});
				}
				SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0.26f, delegate
				{
					if (aOnFadeInDone != null)
					{
						aOnFadeInDone();
					}
				});
			});
		});
		// Close(true) reaches CloseInternal, which calls the handler set just above, so
		// SetOnCloseAll must come first.
		SingletonMonoBehaviour<TownUIManager>.instance.Close(true);
	}

	/// <summary>
	/// Reactivates the world name labels, chat labels, virtual pad, town menu and every visible
	/// player, skipping null entries.
	/// </summary>
	public void ShowBackOfUI()
	{
		SingletonExecInEdit<NameLabelManager>.instance.gameObject.SetActive(true);
		ChatLabelManager.instance.gameObject.SetActive(true);
		SingletonMonoBehaviour<VirtualPad>.instance.SetPadActive(true);
		_PanelTownMenu.SetActive(true);
		for (int i = 0; i < SingletonExecInEditNoLateUpdate<VisiblePlayerList>.instance._VisibleManList.Count; i++)
		{
			if (SingletonExecInEditNoLateUpdate<VisiblePlayerList>.instance._VisibleManList[i]._Player != null)
			{
				SingletonExecInEditNoLateUpdate<VisiblePlayerList>.instance._VisibleManList[i]._Player.gameObject.SetActive(true);
			}
		}
		for (int j = 0; j < SingletonExecInEditNoLateUpdate<VisiblePlayerList>.instance._VisibleWomanList.Count; j++)
		{
			if (SingletonExecInEditNoLateUpdate<VisiblePlayerList>.instance._VisibleWomanList[j]._Player != null)
			{
				SingletonExecInEditNoLateUpdate<VisiblePlayerList>.instance._VisibleWomanList[j]._Player.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Inverse of ShowBackOfUI, which CloseInternal calls to undo it.
	/// </summary>
	public void HideBackOfUI()
	{
		SingletonExecInEdit<NameLabelManager>.instance.gameObject.SetActive(false);
		ChatLabelManager.instance.gameObject.SetActive(false);
		SingletonMonoBehaviour<VirtualPad>.instance.SetPadActive(false);
		_PanelTownMenu.SetActive(false);
		for (int i = 0; i < SingletonExecInEditNoLateUpdate<VisiblePlayerList>.instance._VisibleManList.Count; i++)
		{
			if (SingletonExecInEditNoLateUpdate<VisiblePlayerList>.instance._VisibleManList[i]._Player != null)
			{
				SingletonExecInEditNoLateUpdate<VisiblePlayerList>.instance._VisibleManList[i]._Player.gameObject.SetActive(false);
			}
		}
		for (int j = 0; j < SingletonExecInEditNoLateUpdate<VisiblePlayerList>.instance._VisibleWomanList.Count; j++)
		{
			if (SingletonExecInEditNoLateUpdate<VisiblePlayerList>.instance._VisibleWomanList[j]._Player != null)
			{
				SingletonExecInEditNoLateUpdate<VisiblePlayerList>.instance._VisibleWomanList[j]._Player.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Sets Android back to Back before opening, so the panel's own Open can still override it. The
	/// loop does not break, so every body manager with a matching name is opened, each time
	/// resetting the hold counters.
	/// </summary>
	public void Open(string aBodyManagerName, bool aGotoOther = false)
	{
		if ((bool)parts_chat_new_ui.instance)
		{
			parts_chat_new_ui.instance.SetClose();
		}
		SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackButtonDelegate(delegate
		{
			Back();
		});
		for (int i = 0; i < _UIBodyManagerList.Count; i++)
		{
			if (aBodyManagerName == _UIBodyManagerList[i].name)
			{
				_UIBodyManagerList[i].Open(aGotoOther);
				_PlusCnt = -1;
				_MinusCnt = -1;
			}
		}
	}

	public void Exec()
	{
		// Plays the confirm sound, then runs the callback given to SetExecButton.
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.5f);
		_OnClickExec();
	}

	/// <summary>
	/// While a Back is running, the action is kept for the next Back instead of the current one.
	/// </summary>
	public void AddOnClickBack(Action aAction)
	{
		if (_BackButtonFlag)
		{
			_OnClickBackListReq.Add(aAction);
		}
		else
		{
			_OnClickBackList.Add(aAction);
		}
	}

	public void ClearOnClickBack()
	{
		// Empties only the active list; actions queued during a running Back survive.
		_OnClickBackList.Clear();
	}

	/// <summary>
	/// A tap stops any repeat and runs aOnClick, a long press starts the LateUpdate repeat, and
	/// release stops it. Both counters reset, so a hold on the minus button also ends.
	/// </summary>
	public void SetPlusButton(Action aOnClick, Action<int> aOnHoldPlus)
	{
		_PlusCnt = -1;
		_MinusCnt = -1;
		_OnHoldPlus = aOnHoldPlus;
		_UIButtonPlus.gameObject.SetActive(true);
		_UIButtonPlus.SetOnClick(delegate
		{
			_PlusCnt = -1;
			aOnClick();
		}, true);
		_UIButtonPlus.SetOnLongClick(delegate
		{
			_PlusCnt = 0;
		});
		_UIButtonPlus.SetOnRelease(delegate
		{
			_PlusCnt = -1;
		});
	}

	/// <summary>
	/// Mirror of SetPlusButton for the minus button and counter; it also resets the plus hold.
	/// </summary>
	public void SetMinusButton(Action aOnClick, Action<int> aOnHoldMinus)
	{
		_PlusCnt = -1;
		_MinusCnt = -1;
		_OnHoldMinus = aOnHoldMinus;
		_UIButtonMinus.gameObject.SetActive(true);
		_UIButtonMinus.SetOnClick(delegate
		{
			_MinusCnt = -1;
			aOnClick();
		}, true);
		_UIButtonMinus.SetOnLongClick(delegate
		{
			_MinusCnt = 0;
		});
		_UIButtonMinus.SetOnRelease(delegate
		{
			_MinusCnt = -1;
		});
	}

	public void SetPlusMinusButtonCollider(bool active)
	{
		// Toggles hit detection only; both buttons stay visible.
		_UIButtonPlus.gameObject.GetComponent<BoxCollider>().enabled = active;
		_UIButtonMinus.gameObject.GetComponent<BoxCollider>().enabled = active;
	}

	public void ClearPlusButton()
	{
		_UIButtonPlus.gameObject.SetActive(false);
	}

	public void ClearMinusButton()
	{
		_UIButtonMinus.gameObject.SetActive(false);
	}

	public static Texture GetBackGroundTexture(string name)
	{
		// Loads from the "ui_bg" resource group; the as cast gives null when the resource is not a
		// Texture.
		return SingletonMonoBehaviour<ResourceManager>.instance.getResource("ui_bg", name) as Texture;
	}

	public void SetBackGround(Texture Tex = null)
	{
		// The default null clears the background.
		_UITextureBG.mainTexture = Tex;
	}

	public void SetTitle(string text)
	{
		_UILabelTitle.text = text;
	}

	public void SetInfo(string text)
	{
		_UILabelInfo.text = text;
	}

	public void HideHeaderFooter()
	{
		_GoHeader.SetActive(false);
		_GoFooter.SetActive(false);
		// Hides the status header along with the header and footer.
		_HeaderStatus.SetActive(false);
	}

	public void ShowHeaderFooter()
	{
		_GoHeader.SetActive(true);
		_GoFooter.SetActive(true);
		_HeaderStatus.SetActive(true);
	}

	/// <summary>
	/// Adds without duplicates and removing an absent object does nothing; the blocker follows on
	/// the next LateUpdate.
	/// </summary>
	public void SetBlocker(GameObject aGoTransition, bool aActive)
	{
		if (aActive)
		{
			if (!_GoTransitionList.Contains(aGoTransition))
			{
				_GoTransitionList.Add(aGoTransition);
			}
		}
		else if (_GoTransitionList.Contains(aGoTransition))
		{
			_GoTransitionList.Remove(aGoTransition);
		}
	}

	public void SetRemoveBlocker()
	{
		// Drops every registered transition, so the blocker goes down on the next LateUpdate
		// whatever transitions are still running.
		if (_GoTransitionList != null || _GoTransitionList.Count != 0)
		{
			_GoTransitionList.Clear();
		}
	}

	/// <summary>
	/// If this is destroyed while a menu is open, it closes the chat UI and brings back the world
	/// labels and pad that HideBackOfUI turned off.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		if ((bool)parts_chat_new_ui.instance)
		{
			parts_chat_new_ui.instance.SetClose();
		}
		if (SingletonExecInEdit<NameLabelManager>.hasInstance)
		{
			SingletonExecInEdit<NameLabelManager>.instance.gameObject.SetActive(true);
		}
		if ((bool)ChatLabelManager.instance)
		{
			ChatLabelManager.instance.gameObject.SetActive(true);
		}
		SingletonMonoBehaviour<VirtualPad>.instance.SetPadActive(true);
	}

	public void GoQuestSelectUI()
	{
		// The panel is looked up now but opened and switched to the world map inside the
		// Util.WaitFrame coroutine.
		UIAreaQuestSelect areaQuestSelect = SingletonMonoBehaviour<TownUIManager>.instance.GetBodyManager("UIAreaQuestSelect").GetComponent<UIAreaQuestSelect>();
		StartCoroutine(Util.WaitFrame(delegate
		{
			areaQuestSelect.Open();
			areaQuestSelect.SetWorldMap();
		}));
	}

	public void OpenUIEvent(int aEventID)
	{
		// Asks the server about event aEventID. On success it stores the server time and opens the
		// UIEvent panel; on failure it shows a one-button dialog.
		new ApiEventQuestActive().SendRequest(aEventID, delegate
		{
			parts_body_event_New.gApiServerTime = ApiServerTime.Time;
			SingletonMonoBehaviour<TownUIManager>.instance.GetBodyManager("UIEvent").Open();
		}, delegate
		{
			DialogManager.OpenDialogOneButton("イベント", "開催中のイベントはありません。", "OK");
		});
	}

	public void ShowFooterShop()
	{
		_Footer_Shop_Root.SetActive(true);
	}

	public void HideFooterShop()
	{
		_Footer_Shop_Root.SetActive(false);
	}

	public void OpenSpecificTrade()
	{
		// Opens an external page in the in-app WebView.
		SingletonMonoBehaviour<WebView>.instance.OpenPage("http://www.game-studio.example/aos/soularms.html", null);
	}

	public void OpenFundSettlementMethod()
	{
		SingletonMonoBehaviour<WebView>.instance.OpenPage("http://www.game-studio.example/aos/soularms.html", null);
	}

	public void OpenCorestoneAgreement()
	{
		SingletonMonoBehaviour<WebView>.instance.OpenPage("http://www.game-studio.example/gem/soularms.html", null);
	}

	/// <summary>
	/// Fades alpha from 0 to 1 when openFeedFlag is true and from 1 to 0 otherwise, over
	/// npcFeedTime; onComplete is attached only when given.
	/// </summary>
	public void FeedTownNPCTexture(UIWidget npcWidget, bool openFeedFlag, Action onComplete = null)
	{
		if (openFeedFlag)
		{
			if (onComplete == null)
			{
				LeanTween.value(npcWidget.gameObject, delegate(float val)
				{
					npcWidget.alpha = val;
				}, 0f, 1f, npcFeedTime);
			}
			else
			{
				LeanTween.value(npcWidget.gameObject, delegate(float val)
				{
					npcWidget.alpha = val;
				}, 0f, 1f, npcFeedTime).setOnComplete(onComplete);
			}
		}
		else if (onComplete == null)
		{
			LeanTween.value(npcWidget.gameObject, delegate(float val)
			{
				npcWidget.alpha = val;
			}, 1f, 0f, npcFeedTime);
		}
		else
		{
			LeanTween.value(npcWidget.gameObject, delegate(float val)
			{
				npcWidget.alpha = val;
			}, 1f, 0f, npcFeedTime).setOnComplete(onComplete);
		}
	}
}
