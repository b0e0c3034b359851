/*
 * Runs the equipment evolution screen as a small page-state machine. Init rebuilds the plate list
 * from user equipment that has an evolution target, or opens a nothing-to-evolve dialog that
 * closes the town UI. Tapping a plate (OnPlate) swaps to the detail panel, and the exec button
 * then runs OnEvolutionRun: it confirms, refuses equipped items, hides the header UI and sends the
 * evolution request. On success the Panel_Evolution_fx child plays, and its result dialog calls
 * ResetPage to go back to the list. A failed request also ends in ResetPage. In the town tutorial,
 * Update waits for buttons and an end action to appear and hands them to the tutorial scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Panel_Evolution : BaseViewController
{
	public GameObject _EquipListObj;
	public GameObject _SelectMaterialObj;
	/// <summary>
	/// Effect background. It is turned on when the request is sent, and turned off on every
	/// OnEnable and by the effect panel's non-tutorial OK action.
	/// </summary>
	public GameObject _FxBg;

	/// <summary>
	/// Template plate cloned once per item by Init. Awake deactivates the template itself, and each
	/// clone is activated on creation.
	/// </summary>
	public GameObject _PrefPlate;

	public GameObject _TutorialHeader = null;

	/// <summary>
	/// While this effect panel is active, equip clicks end the effect through its OnBack instead of
	/// opening a popup.
	/// </summary>
	public Panel_Evolution_fx _EvolutionFx = null;

	// シーン上の要素
	public UIGrid _ListGrid;
	public UIScrollView _ListScrollView;
	public EvolutionDetailUI _EvolutionDetailUI;

	public PanelTransition _EquipListPanelEx;
	public PanelTransition _DetailPanelEx;

	public UILabel _PossessionGoldLbl;

	public parts_equip_small_description _PartsEquipSmallDescription;
	public parts_material_small_description _PartsMaterialSmallDescription;

	// ここまでシーン上の要素

	private List<EvolutionPlateUI> _PlateUIList = new List<EvolutionPlateUI>();
	/// <summary>
	/// Faded in by Awake and ResetPage, and set to 0 while the evolution effect plays.
	/// </summary>
	private UIPanel _UIPanelEvolution;
	/// <summary>
	/// Assigned only by OnPlate. OnEvolutionRun dereferences it, so a plate must have been picked
	/// first.
	/// </summary>
	private EvolutionPlateUI _SelectedPlateUI;



	////////////////////////
	// チュートリアルする?
	private UIButton tuPlateButton = null;
	/// <summary>
	/// These three hooks are public so other objects can fill them. Update polls until each is
	/// non-null and then registers it. tuEndFxAction is set by Panel_Evolution_fx.OnBack.
	/// </summary>
	public UIButton tuDialogDoneButton = null;
	public UIButton tuResultDoneButton = null;
	public System.Action tuEndFxAction = null;

	/// <summary>
	/// OnBack and OnEnable branch on this value. Init sets it to EQUIP_LIST and OnPlate sets it to
	/// DETAIL.
	/// </summary>
	private PageState _PageState = PageState.EQUIP_LIST;

	private enum PageState
	{
		EQUIP_LIST = 0,		// 進化可能な装備リスト。素材が何もなければダイアログが出る。
		DETAIL = 1,			// タップされた装備名との合成后の装備をみせて、進化素材を選ぶ
		RESULT = 2,			// 合成結果
	}

	/// <summary>
	/// OnEnable sets this back to true, so Update's body runs once after each enable.
	/// </summary>
	private bool isFirstUpdate = true;

	/// <summary>
	/// Stays false until Start's deferred Init has run. Until then OnEnable stops early and does
	/// not build the list a second time.
	/// </summary>
	private bool _isInitialLoadEnd = false;

	protected override void Awake()
	{
		base.Awake();

		_EquipListObj.SetActive(true);
		_SelectMaterialObj.SetActive(false);
		_PrefPlate.SetActive(false);

		// アルファ値が変わるけれどもAwakeの時点ではいろいろセット済みがめんどうなので、ここでやる。
		_UIPanelEvolution = GetComponent<UIPanel>();
		// Starts invisible and fades to full over 0.3 s after a 0.5 s delay, so the panel appears
		// between 0.5 s and 0.8 s.
		_UIPanelEvolution.alpha = 0f;
		LeanTween.value(gameObject, (val) =>
		{
			_UIPanelEvolution.alpha = val;
		}, 0f, 1f, 0.3f).setDelay(0.5f);

		if (_PartsEquipSmallDescription == null)
		{
			_PartsEquipSmallDescription = GetComponentInChildren<parts_equip_small_description>();
		}

		if (_PartsMaterialSmallDescription == null)
		{
			_PartsMaterialSmallDescription = GetComponentInChildren<parts_material_small_description>();
		}

		// If either description is still missing after the child search, it logs and returns
		// before hiding them.
		if (_PartsEquipSmallDescription == null || _PartsMaterialSmallDescription == null)
		{
			Debug.LogError("smalldescription = null");
			return;
		}

		_PartsEquipSmallDescription.SetActiveTransition(false, false);
		_PartsMaterialSmallDescription.SetActiveTransition(false, false);
	}

	protected override void Start()
	{
		base.Start();

		// Init runs inside the Util.WaitFrame callback, and only then does later enabling rebuild
		// the list.
		StartCoroutine(Util.WaitFrame(() =>
		{
			Init();
			_isInitialLoadEnd = true;
		}));
	}


	protected override void Update()
	{
		if (!isFirstUpdate)
		{
			return;
		}

		isFirstUpdate = false;

		// Tutorial-only setup: the tutorial scene is loaded additively and the exec button is
		// registered under "EvolutionButton".
		if (TutorialManager.CheckTownTutorial(TutorialStep.afterQuest3))
		{
			TutorialSceneManager tuTutorial =
				SceneManager.LoadAddTutorialScene("tutorial_first_evolution", () => 
				{

					SingletonMonoBehaviour<TutorialTownUIManager>.instance.UITutorialEndScenario(null);
				});

			if (tuTutorial)
			{
				TownUIManager tuTownUIInstance = SingletonMonoBehaviour<TownUIManager>.instance;
				tuTutorial.AddInstanceDistionary("EvolutionButton", tuTownUIInstance._UIButtonExec);
				// Each hook is registered as soon as its field becomes non-null. tuPlateButton
				// comes from Init, so it exists only once a qualifying plate has been built.
				this.WaitThenCallbackRoutine(
					() => (tuPlateButton != null),
					() =>
					{
						tuTutorial.AddInstanceDistionary("PlateButton", tuPlateButton);
					});

				this.WaitThenCallbackRoutine(
					() => (tuDialogDoneButton != null),
					() =>
					{
						Debug.LogError("tuDialogDoneButton");
						tuTutorial.AddInstanceDistionary("DialogDoneButton", tuDialogDoneButton);
					});

				this.WaitThenCallbackRoutine(
					() => (tuResultDoneButton != null),
					() =>
					{
						Debug.LogError("ResultDoneButton");
						tuTutorial.AddInstanceDistionary("ResultDoneButton", tuResultDoneButton);
					});

				this.WaitThenCallbackRoutine(
					() => (tuEndFxAction != null),
					() =>
					{
						Debug.LogError("EndFx");
						tuTutorial.AddActionDistionary("EndFx", tuEndFxAction);
					});

				// Scrolling is locked for the tutorial. The effect panel's tutorial end action
				// turns it back on.
				_ListScrollView.enabled = false;
			}
		}

		// Handlers are set through static calls on the generic icon type. The long-click detail is
		// skipped during any tutorial, while the click handlers are always set.
		if (!TutorialManager.IsTutorial())
		{
			parts_icon<parts_equip_icon>.SetOnLongClick(OnLongClickEquip);
		}

		parts_icon<parts_equip_icon>.SetOnClick(OnClickEquip);

		parts_icon<parts_material_icon>.SetOnClick(OnClickMaterial);

		// The exec button is bound to OnEvolutionRun and hidden at once, because the list page
		// does not use it.
		SingletonMonoBehaviour<TownUIManager>.instance.SetExecButton("決定", OnEvolutionRun);
		SingletonMonoBehaviour<TownUIManager>.instance.HideExecButton();

	}

	protected override void OnEnable()
	{
		// These are hidden on every enable, before the early return, so they start off even on the
		// first enable.
		_EvolutionFx.gameObject.SetActive(false);
		_FxBg.SetActive(false);

		if (_isInitialLoadEnd == false)
		{
			return;
		}

		StartCoroutine(Util.WaitFrame(() =>
		{
			_ListScrollView.ResetPosition();

			// MakeEvolutionMode モーダルでしか使われない
			if (_PageState != PageState.EQUIP_LIST)
			{
				ResetPage();
				return;
			}

			Init();
		}));

		isFirstUpdate = true;
	}

	private void Init()
	{
		// Existing plates are removed first so that repeated Init calls do not stack duplicates.
		_ListGrid.transform.RemoveChildren();

		// Only equipment with evolution_id above 0 and a loaded EquipEvolution qualifies. An item
		// with evolution_id 0 is left out.
		var equippedList = UserDataManagerBase.t_user_equip.Where(d => d.Equip != null && d.Equip.evolution_id > 0 && d.Equip.EquipEvolution != null).ToList();
		if (0 < equippedList.Count())
		{
			// Plates are created from the last qualifying item back to the first.
			for (int i = equippedList.Count - 1; i >= 0; i--)
			{
				var newPlate = NGUITools.AddChild(_ListGrid.gameObject, _PrefPlate);
				var plateUIScript = newPlate.GetComponent<EvolutionPlateUI>();
				newPlate.SetActive(true);
				bool isEvolution = plateUIScript.SetData(equippedList[i]);
				_PlateUIList.Add(plateUIScript);

				// In the tutorial, a plate's button stays enabled only if its SetData returned
				// true. The first such button becomes tuPlateButton.
				if (TutorialManager.CheckTownTutorial(TutorialStep.afterQuest3))
				{
					UIButton newPlateUIButton = newPlate.GetComponent<UIButton>();
					if (isEvolution)
					{
						newPlateUIButton.enabled = true;

						// とりあえず最初の一個だけを採取
						if (tuPlateButton == null)
						{
							tuPlateButton = newPlateUIButton;
						}

					}
					else
					{
						newPlateUIButton.enabled = false;
					}
				}
			}
		}
		else
		{
			OnEquipEvolutionNoneItem();
		}

		_ListGrid.RepositionNow();

		_PageState = PageState.EQUIP_LIST;

		// "N0" adds group separators and drops decimals, so 1234567 shows as "1,234,567" under an
		// English culture.
		_PossessionGoldLbl.text = UserDataManagerBase.t_user.gold.ToString("N0");
	}

	/// <summary>
	/// Hides the exec button and the detail panel and shows the list. On the deferred frame it
	/// rebuilds the list and fades the alpha from 0 to 1 over 0.3 s, undoing the 0 set by
	/// OnEvolutionRun.
	/// </summary>
	public void ResetPage()
	{
		// やることはInit();とだいたいおなじ。これも踏み台。
		SingletonMonoBehaviour<TownUIManager>.instance.HideExecButton();
		// 落ち込みで変な位置にいる。
		_DetailPanelEx.Hide(null, true);
		_EquipListPanelEx.Show();

		StartCoroutine(Util.WaitFrame(() =>
		{
			_ListScrollView.ResetPosition();

			Init();
			LeanTween.value(gameObject, (val) =>
			{
				_UIPanelEvolution.alpha = val;
			}, 0f, 1f, 0.3f);
		}));
	}

	public void OnClickEquip(parts_equip_icon aPartsEquipIcon)
	{
		// While the effect is showing, a tap ends it instead of opening the popup.
		if (_EvolutionFx.gameObject.activeSelf)
		{
			_EvolutionFx.OnBack();
			return;
		}

		// クリック音
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);

		// とりあえずの装備
		aPartsEquipIcon.TogglePopUp(_PartsEquipSmallDescription, false, false);
	}

	public void OnLongClickEquip(parts_equip_icon aPartsEquipIcon)
	{
		// エフェクト再生中は何もしない
		if (_EvolutionFx.gameObject.activeSelf)
		{
			_EvolutionFx.OnBack();
			return;
		}

		DialogManager.OpenEquipDetail(aPartsEquipIcon._TUserEquip);
	}

	public void OnClickMaterial(parts_material_icon aPartsMaterialIcon)
	{
		// クリック音
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);

		// とりあえずの装備
		aPartsMaterialIcon.TogglePopUp(_PartsMaterialSmallDescription);
	}

	public void OnPlate()
	{
		// Input is blocked for 0.6 s so extra taps during the panel swap are ignored.
		SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(gameObject, true);

		SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0.6f, () =>
		{
			SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(gameObject, false);
		});

		//クリック音
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
		// UIButton.current is the button being clicked, so OnPlate must be called from a UIButton
		// click event.
		GameObject button = UIButton.current.gameObject;
		_SelectedPlateUI = button.GetComponent<EvolutionPlateUI>();

		// 閉じて
		_EquipListPanelEx.Hide(() =>
		{
			// 開く
			_DetailPanelEx.Show();

			// 装備詳細
			_EvolutionDetailUI.SetData(this, _SelectedPlateUI._UserEquip, _SelectedPlateUI.IsEvolvable); // trueだけがくる

		}, true);

		// 一旦UIBaseで握っていた実装だが、モーダル配下へ配置移動した。
		SingletonMonoBehaviour<TownUIManager>.instance.SetBackButton(OnBack);

		// The state is set right away, though the detail panel only opens once the list panel's
		// Hide callback fires.
		_PageState = PageState.DETAIL;
	}

	public void OnEvolutionRun()
	{
		// 詳細UIは、進化素材と進化後の結果をあわせてみれる必要がある。
		// SetDataでやる。

		TUserEquip evolvedEquip = _SelectedPlateUI._UserEquip.Equip.EquipEvolution.Equip.GetDummyTUserEquip(0);


		// The confirm dialog gets the current item, a dummy of its evolution target as a preview,
		// and the gold text shown on the detail UI.
		DialogManager.OpenEvolutionRunConfirm(this, _SelectedPlateUI._UserEquip, evolvedEquip, _EvolutionDetailUI._NecessaryGoldLbl.text, () =>
		{
			DialogManager.Close();

			//クリック音
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);

			// The equipped check runs only after the user confirms. An equipped item shows a
			// one-button notice and sends nothing.
			if (_SelectedPlateUI._UserEquip.isEquipped)
			{
				DialogManager.OpenDialogOneButton(
					"装備中の武具は進化できません",
					"装備を外してから再度お試し下さい。",
					"OK", null, null
				);

				return;
			}

			// ヘッダーUIボタン隠す
			SingletonMonoBehaviour<TownUIManager>.instance.HideExecButton();
			// The header, status and this panel are hidden so only the effect background shows.
			// The effect panel's non-tutorial OK action and ResetPage restore them.
			SingletonMonoBehaviour<TownUIManager>.instance._UIBase.gameObject.GetComponent<UIPanel>().alpha = 0;	// 参照のつかみ方つらい
			SingletonMonoBehaviour<TownUIManager>.instance._HeaderStatus.SetActive(false);
			_UIPanelEvolution.alpha = 0;																			// 同上
			_FxBg.SetActive(true);

			// 進化データ送信
			var api = new ApiEquipEvolution();
			
			// The request is keyed by the user-equip id. On success the effect data is set before
			// activation, so the effect panel's OnEnable already has it.
			api.SendRequest
			(
				_SelectedPlateUI._UserEquip.id,
				() =>
				{
					// 通信成功
					_EvolutionFx.SetData(_SelectedPlateUI._UserEquip.Equip);
					_EvolutionFx.gameObject.SetActive(true);
				},
				OnEquipEvolutionError
			);
		});
	}

	/// <summary>
	/// On the list, back closes the town UI. On the detail page, it hides the detail, shows the
	/// list and hides the exec button. Any other state does nothing.
	/// </summary>
	public void OnBack()
	{
		switch (_PageState)
		{
			case PageState.EQUIP_LIST:
				SingletonMonoBehaviour<TownUIManager>.instance.Close(false);
				break;

			case PageState.DETAIL:
				_EvolutionDetailUI.Hide(() =>
				{
					_EquipListPanelEx.Show();
				});

				_PageState = PageState.EQUIP_LIST;
				SingletonMonoBehaviour<TownUIManager>.instance.HideExecButton();
				break;
		}

		return;
	}

	// 進化装備がない
	public void OnEquipEvolutionNoneItem()
	{
		//クリック音
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);

		var message = "武具には進化素材で進化できる物があります。\n曜日クエストで素材を集めて進化させましょう。";
		// Both the OK action and the final action close the town UI and the dialog, so every way
		// out of this dialog leaves the screen.
		DialogManager.OpenDialog(
			"進化可能な装備を持っていません",
			message,
			"OK", string.Empty,
			() =>
			{
				SingletonMonoBehaviour<TownUIManager>.instance.Close(false);
				DialogManager.Close();

				//クリック音
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
			},
			null, // ボタンが一つ
			() =>
			{
				SingletonMonoBehaviour<TownUIManager>.instance.Close(false);
				DialogManager.Close();

				//クリック音
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
			}
		);
	}

	// とにかく進化できない。エラーメッセージ表示して初期状態に戻す
	public void OnEquipEvolutionError()
	{
		//クリック音
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);

		var message = "進化合成に失敗しました。\n通信環境等をご確認いただくか、再起動をお試しください。";
		// Both actions reset to the list page before closing the dialog, so a failed request
		// returns to a fresh list.
		DialogManager.OpenDialogOneButton(
			"進化合成できません",
			message,
			"OK",
			() =>
			{
				//クリック音
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
				ResetPage();
				DialogManager.Close();
			},
			() =>
			{
				//クリック音
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
				ResetPage();
				DialogManager.Close();
			}
		);
	}

	public void OnEquipEvolutionLvError()
	{
		//クリック音
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);

		var message = "キャラクターレベルが５以上でないと、\n進化合成がご利用できません。";
		// Both the confirm action and the final action only close the town UI.
		DialogManager.OpenDialog(
			"進化合成",
			message,
			"確認", string.Empty,
			() =>
			{
				SingletonMonoBehaviour<TownUIManager>.instance.Close(false);
			},
			null, 
			() =>
			{
				SingletonMonoBehaviour<TownUIManager>.instance.Close(false);
			}
		);
	}

}
