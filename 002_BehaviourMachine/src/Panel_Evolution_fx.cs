/*
 * Plays the evolution effect on a fixed timeline and then opens a result dialog. Panel_Evolution
 * calls SetData and then activates this object. OnEnable finds the icon (one frame later on the
 * first run) and starts StartAnim, which shows the old item, swaps to the evolved item at 3 s, and
 * turns on the other effect objects at 3.6 s. When _AnimObj02 turns off, or back is pressed, or
 * the parent panel gets an equip tap, OnBack hides the shooting objects and schedules this panel
 * to switch off. It opens the result dialog once per enable. The dialog's action returns the
 * parent to its list through ResetPage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Panel_Evolution_fx : BaseViewController
{
	public GameObject _AnimObj01;
	public GameObject _AnimObj02;
	public GameObject _AnimObj04;
	public GameObject _AnimObj05;
	public GameObject _ShootingObj;

	public Animator _Anim01;
	public Animator _Anim02;
	public Animator _Anim04;
	public Animator _Anim05;

	public UITexture _EquipImage;
	public UISprite _TypeSp;
	public UISprite _FrameSp;

	public BoxCollider _ScreenBtnCol;

	/// <summary>
	/// Filled in Awake from _ShootingObj's children. It is not serialized, so the Inspector holds
	/// no copy.
	/// </summary>
	[System.NonSerialized]
	public List<GameObject> _ShootingObjs = new List<GameObject>();

	public Panel_Evolution _Panel_Evolution;
	public MEquip _EquipData;
	public parts_equip_icon _Icon;
	/// <summary>
	/// Cleared on each enable and set by the first OnBack, so later OnBack calls only hide the
	/// shooting objects.
	/// </summary>
	bool isOpenResultDialog = false;

	protected override void Awake()
	{
		base.Awake();

		var shootingObjCount = _ShootingObj.transform.childCount;
		for (int i = 0; i < shootingObjCount; i++)
		{
			_ShootingObjs.Add(_ShootingObj.transform.GetChild(i).gameObject);
		}
		
		_AnimObj01.SetActive(false);
		_AnimObj02.SetActive(false);
		_AnimObj04.SetActive(false);
		_AnimObj05.SetActive(false);
		
		_ScreenBtnCol.gameObject.SetActive(false);
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		isOpenResultDialog = false;
		// Back is bound to OnBack while the effect plays. OpenResultDialog later rebinds it to the
		// dialog's action.
		SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackButtonDelegate(OnBack);

		// The icon is found by child path only once and is cached for later enables.
		if (_Icon == null)
		{
			StartCoroutine(Util.WaitFrame(() =>
			{
				_Icon = _AnimObj01.transform.FindChild("card_main_root/parts_equip_icon").GetComponent<parts_equip_icon>();
				StartCoroutine(StartAnim());
			}));
		}
		else
		{
			StartCoroutine(StartAnim());
		}
	}

	public void SetData(MEquip equipData)
	{
		_EquipData = equipData;
	}

	IEnumerator StartAnim()
	{
		// Shows the item before evolution. SetData must have run first, or this uses stale or null
		// data.
		_Icon.SetMEquip(_EquipData);
		_AnimObj01.SetActive(true);
		_ScreenBtnCol.gameObject.SetActive(true);

		// Timeline: sound at 1 s, icon swap to the evolved item at 3 s, then the jingle and the
		// other effect objects at 3.6 s.
		yield return new WaitForSeconds(1);

		//se
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 12);

		yield return new WaitForSeconds(2);

		// 進化した装備
		_Icon.SetMEquip(_EquipData.EquipEvolution.Equip);

		yield return new WaitForSeconds(0.6f);

		//se
		SingletonMonoBehaviour<SoundManager>.instance.PlayJingle(7);

		_AnimObj02.SetActive(true);
		_AnimObj04.SetActive(true);
		_AnimObj05.SetActive(true);
		
		StartCoroutine(CheckAnim02End());
	}

	IEnumerator CheckAnim02End()
	{
		// Checks once per frame and finishes only when something turns _AnimObj02 off.
		while (_AnimObj02.activeSelf)
		{
			yield return null;
		}

		OnBack();
	}

	public void OnBack()
	{
		foreach (var e in _ShootingObjs)
		{
			e.SetActive(false);
		}

		if (isOpenResultDialog)
		{
			return;
		}

		// The effect objects and this panel are switched off 0.5 s later, after the dialog has
		// started opening.
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0.5f, () =>
		{
			_AnimObj01.SetActive(false);
			_AnimObj02.SetActive(false);
			_AnimObj04.SetActive(false);
			_ScreenBtnCol.gameObject.SetActive(false);

			gameObject.SetActive(false);
		});

		// Set before the dialog opens, so a second OnBack returns early and cannot open a second
		// dialog.
		isOpenResultDialog = true;		// Backにくる場合、きたらダイアログだす

		if (TutorialManager.CheckTownTutorial(TutorialStep.equipEvolve))
		{
			// In the tutorial, the action is stored on the parent so that its Update can also
			// register it with the tutorial as "EndFx". The same action re-enables the list
			// scrolling locked during the tutorial.
			_Panel_Evolution.tuEndFxAction = (() =>
			{
				Debug.LogError("_Panel_Evolution.tuEndFxAction");
				_Panel_Evolution.ResetPage();
				_Panel_Evolution._ListScrollView.enabled = true;
			});
			OpenResultDialog(_Panel_Evolution.tuEndFxAction);
		}
		else
		{
			// Outside the tutorial, the OK action resets the list and returns back handling to the
			// town UI. It also restores the header that OnEvolutionRun hid and turns off the
			// effect background.
			OpenResultDialog(() =>
			{
				_Panel_Evolution.ResetPage();

				SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackButtonDelegate(() =>
				{
					SingletonMonoBehaviour<TownUIManager>.instance.Back(true, false);
				});
				SingletonMonoBehaviour<TownUIManager>.instance._UIBase.gameObject.GetComponent<UIPanel>().alpha = 1;	// 参照のつかみ方つらい
				SingletonMonoBehaviour<TownUIManager>.instance._HeaderStatus.SetActive(true);	// 同上

				_Panel_Evolution._FxBg.SetActive(false);

				DialogManager.Close();
			});
		}

	}

	void OpenResultDialog(System.Action onOk)
	{
		// 進化詳細を表示するダイアログを出す。

		// 多少効率良くない用途(GetEquipParams 以下三行)で回しているが・・・。

		StopCoroutine("StartAnim");

		// The dialog shows a dummy of the evolution target together with clones of its plain and
		// jewel parameters.
		TUserEquip evolvedEquip = _EquipData.EquipEvolution.Equip.GetDummyTUserEquip(0);

		BattleParam param = evolvedEquip.GetEquipParams(0).Clone();
		BattleParam paramJewel = evolvedEquip.GetEquipParamsJewel().Clone();

		DialogManager.OpenEquipDetailWithDiff(evolvedEquip, param, paramJewel, () =>
		{
			//クリック音
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
			// とくにやること思いつかない

			if (onOk != null)
			{
				onOk();
			}
		}, _Panel_Evolution);	// EVOLUTIONはパネル配下に置かれているので、Openに強制しない。もっているならもたせるべき。

		// 最後にこのシーン戻りつでボタンが増え、かつ、ダイアログもチュートリアル無視で戦闘される。

		SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(1, () =>
		{
			// After 1 s, the back button runs the same action as the dialog's OK.
			SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackButtonDelegate(onOk);
		});
	}
}
