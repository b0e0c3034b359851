/*
 * Builds and dismisses in-game dialog windows through static entry points on a singleton. Each
 * dialog is a clone of _PartsDialogBasePrefab made by GetDialogBase. It can also get a body
 * prefab, found by name in _GoPrefabList or simpleDialogs. It is then filled through
 * parts_dialog_base.Open, moved to the DIALOG_LAYER layer and pushed onto _DialogList. The close
 * methods read that list: the last entry counts as topmost, and _PrefabName identifies a dialog's
 * body. The static gLastCreatedDialog points at the most recently created shell, so the
 * screen-specific Open methods adjust it right after calling the generic helpers, before anything
 * else creates a dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
public class DialogManager : SingletonExecInEdit<DialogManager>
{
	/// <summary>
	/// Works as an inspector toggle: OnValidateEdit sees it set, strips null slots from
	/// _GoPrefabList and turns it back off, so each tick of the box does one cleanup.
	/// </summary>
	public bool _Update = false;		//これを有効にするとプレハブリストからnullを取り除く。
	/// <summary>
	/// Open dialogs in creation order; the last entry is what lastDialog returns and what Close()
	/// acts on. Entries are added by OpenDialog, OpenDialog&lt;T&gt; and OpenBattleMapTutorial;
	/// OpenSimpleDialog never adds its dialogs here.
	/// </summary>
	public List<parts_dialog_base> _DialogList = new List<parts_dialog_base>();

	/// <summary>
	/// 生成されている最後のダイアログ
	/// </summary>
	public static parts_dialog_base lastDialog
	{
		get
		{
			// Returns null rather than throwing when no dialog is tracked.
			if (instance._DialogList.Count > 0)
			{
				return instance._DialogList[instance._DialogList.Count - 1]; 
			}
			return null;
		}
	}

	/// <summary>
	/// Shell cloned by GetDialogBase for every dialog opened through OpenDialog,
	/// OpenDialog&lt;T&gt; and OpenBattleMapTutorial.
	/// </summary>
	public parts_dialog_base _PartsDialogBasePrefab;
	/// <summary>
	/// Body prefabs searched by GetPrefab before simpleDialogs, so a match here wins over one
	/// there.
	/// </summary>
	public List<GameObject> _GoPrefabList = new List<GameObject>();

	/// <summary>
	/// 最後に作成したダイアログ
	/// </summary>
	public static parts_dialog_base gLastCreatedDialog = null;
	
	/// <summary>
	/// 最後に作成したソートダイアログ
	/// </summary>
	public static Panel_FilterSortDialogBase gLastCreateSortDialog = null;
	
	/// <summary>
	/// 従来の方式でのダイアログ設定情報を保持する
	/// </summary>
	public GameObject[] simpleDialogs;

	protected override void AwakeEdit()
	{
		// Anchors the manager at the world origin whenever it wakes in the editor, and gives its
		// GameObject a fixed name.
		transform.position = Vector3.zero;
		this.name = "DialogManager";
	}

	/// <summary>
	/// Set here only by OpenUserInfoDetail; the value stays until the next call to that method,
	/// since nothing in this class resets it.
	/// </summary>
	public static bool isRanking = false;

	protected override void AwakeRun()
	{
		// Keeps a camera assigned in the inspector; otherwise takes the first UICamera found under
		// the parent, which requires the manager to have a parent transform.
		if (uiCamera == null)
		{
			uiCamera = transform.parent.GetComponentInChildren<UICamera>();
		}
	}
	
	protected override void StartRun()
	{
		base.StartRun();

		_blockerObj.SetLayerRecursively(_blockerObj.layer);
		// Hidden at start, so nothing is blocked until SetBlockerActive(true) is called.
		_blockerObj.SetActive(false);
	}

	/// <summary>
	/// Found and cached lazily by SetBlockerActive on its first call.
	/// </summary>
	private parts_network_access _partsNetworkAccess;
	public UICamera uiCamera;

	public void SetBlockerActive(bool flag, bool showImmediately = true)
	{
		// The blocker is toggled on every call; the network-access part is touched only when
		// turning it on.
		_blockerObj.SetActive(flag);

		if (_partsNetworkAccess == null)
		{
			// The true argument includes inactive children, so the part is found even while its
			// object is hidden.
			_partsNetworkAccess = gameObject.GetComponentsInChildren<parts_network_access>(true).FirstOrDefault();
		}

		// With showImmediately false, or when hiding, the timer fields are left as they are.
		if (flag && showImmediately) _partsNetworkAccess._CurTime = _partsNetworkAccess._ShowTime;
	}

	[SerializeField]
	private GameObject _blockerObj;

	private void RemoveNull()
	{
		// Each null removal restarts the scan through recursion, so the loop never carries on over
		// indices that the removal has shifted.
		for (int i = 0; i < _GoPrefabList.Count; i++)
		{
			if (_GoPrefabList[i] == null)
			{
				_GoPrefabList.Remove(_GoPrefabList[i]);
				RemoveNull();
			}
		}
	}

	protected override void OnValidateEdit()
	{
		base.OnValidateEdit();
		if (_Update)
		{
			// ダイアログオブジェクトがないのに含んでいたら、それは除外する
			RemoveNull();
			_Update = false;
		}
	}

	public GameObject GetPrefab(string aName)
	{
		for (int i = 0; i < _GoPrefabList.Count; i++)
		{
			// Matching is by substring, and the first hit wins. Example: asking for
			// "dialog_body_battle_menu" returns an entry named "dialog_body_battle_menu_develop"
			// if that entry comes earlier in the list.
			if (_GoPrefabList[i].name.Contains(aName))
			{
				return _GoPrefabList[i];
			}
		}

		for (int i = 0; i < simpleDialogs.Length; i++)
		{
			if (simpleDialogs[i].name.Contains(aName))
			{
				return simpleDialogs[i];
			}
		}

		// Reached only when neither list has a name containing aName.
		return null;
	}

	public GameObject GetActivePrefab(string aName)
	{
		// Searches open dialogs oldest first by substring of _PrefabName, so it returns the
		// earliest matching dialog's GameObject, or null. Shells from the non-generic OpenDialog
		// never get _PrefabName assigned in this class.
		foreach (parts_dialog_base go in _DialogList)
		{
			if (go._PrefabName.Contains(aName))
			{
				return go.gameObject;
			}
		}
		return null;
	}

	/// <summary>
	/// ダイアログを閉じる
	/// </summary>
	public static void Close()
	{
		// Acts on the last entry of _DialogList only; when that entry is the connecting dialog
		// nothing closes, so a plain Close cannot dismiss it.
		if (instance._DialogList.Count != 0)
		{
			if (instance._DialogList[instance._DialogList.Count - 1]._PrefabName != "dialog_body_ConectingNow")
			{
				instance._DialogList[instance._DialogList.Count - 1].Close();
			}
		}
	}

	/// <summary>
	/// ダイアログを全て閉じる
	/// </summary>
	public static void CloseAll()
	{
		// Closes the connecting dialog first because Close() refuses to touch it. Each pass then
		// closes the topmost dialog and recurses while _DialogList still has entries, so it ends
		// only once the dialogs' own Close calls have taken them off the list.
		Close("dialog_body_ConectingNow", true);
		if (instance._DialogList.Count != 0)
		{
			Close();
			CloseAll();
		}
	}

	/// <summary>
	/// ダイアログを閉じる（引数のPrefab名を含んでいきなり一番初めのダイアログを閉じる）
	/// </summary>
	public static void Close(string PrefabName, bool AndroidBackButtonFlag = false)
	{
		parts_dialog_base prefab = null;

		if (instance._DialogList.Count != 0)
		{
			// The loop has no break, so when several open dialogs share the name, the last one in
			// list order, the newest, is closed and older duplicates stay open. Names must match
			// exactly here, unlike in GetPrefab.
			foreach (parts_dialog_base go in instance._DialogList)
			{
				if (go._PrefabName == PrefabName)
				{
					prefab = go;
				}
			}

			if (prefab != null)
			{
				// AndroidBackButtonFlag is passed on unchanged to the dialog's own Close.
				prefab.Close(AndroidBackButtonFlag);
			}
		}
	}

	/// <summary>
	/// 指定PrefabNameを持つ全てのダイアログを閉じる
	/// </summary>
	public static void CloseAllPrefab(string PrefabName, bool AndroidBackButtonFlag = false)
	{
		if (instance._DialogList.Count != 0)
		{
			// Works on a snapshot so that anything Close does to _DialogList during the loop
			// cannot disturb the enumeration; every matching dialog is closed, not just one.
			List<parts_dialog_base> dialogList = new List<parts_dialog_base>(instance._DialogList);
			foreach (parts_dialog_base go in dialogList)
			{
				// Null slots in the snapshot are skipped.
				if (go == null)
				{
					continue;
				}

				if (go._PrefabName == PrefabName)
				{
					go.Close(AndroidBackButtonFlag);
				}
			}
		}
	}
		
	private static parts_dialog_base GetDialogBase ()
	{
		// Without a live singleton no shell is made, and OpenDialog, OpenDialog<T> and
		// OpenBattleMapTutorial then return null.
		if(instance == null)
		{
			return null;
		}

		//生成先のパレント名をDialogParentにしているともしていないとも限らないので、ハードコードを消して、Instanceだけを持ってくる
		GameObject go = Instantiate(instance._PartsDialogBasePrefab.gameObject);
		// Overwritten on every shell created, which is why callers read gLastCreatedDialog right
		// after opening to reach the shell they just built.
		gLastCreatedDialog = go.GetComponent<parts_dialog_base>();
		// The scale is reset after parenting because assigning transform.parent keeps the world
		// transform and can leave a changed local scale.
		gLastCreatedDialog.transform.parent = instance.transform;
		gLastCreatedDialog.transform.localScale = Vector3.one;
		return gLastCreatedDialog;
	}
	
	private static GameObject GetCostomDialog (string aCustomDialogPrefab)
	{
		// The prefab is found by substring through GetPrefab, so the clone is of the first prefab
		// whose name contains the argument.
		GameObject go = Instantiate(instance.GetPrefab(aCustomDialogPrefab)) as GameObject;
		// Removes the suffix Unity appends to clone names, so the object's name reads like its
		// prefab's.
		go.name = go.name.Replace("(Clone)", string.Empty);

		return go;
	}
	
	//ダイアログウィンドウ開く
	public static parts_dialog_base OpenDialog (string aTitle = null, string aBody = null, string aYesBtnLabel = null, string aNoBtnLabel = null, System.Action aOnClickYes = null, System.Action aOnClickNo = null, System.Action aOnClickClose = null)
	{
		// Any splash screen is closed before the dialog appears.
		SplashManager.CloseSplash();

		parts_dialog_base partsDialogBase = GetDialogBase();
		if(partsDialogBase == null)
		{
			return null;
		}

		// The final Open argument is true exactly when no No callback was passed; the two branches
		// differ only in that flag.
		if(aOnClickNo == null)
		{
			partsDialogBase.Open(aTitle, aBody, aYesBtnLabel, aNoBtnLabel, aOnClickYes, aOnClickNo, aOnClickClose, true);
		}
		else
		{
			partsDialogBase.Open(aTitle, aBody, aYesBtnLabel, aNoBtnLabel, aOnClickYes, aOnClickNo, aOnClickClose, false);
		}

		// The layer index is looked up by name on every open.
		partsDialogBase.gameObject.SetLayerRecursively(LayerMask.NameToLayer("DIALOG_LAYER"));

		// Registered only after Open has run, so the new dialog becomes the topmost entry that
		// Close() and lastDialog see.
		instance._DialogList.Add(partsDialogBase);
		return partsDialogBase;
	}

	//ダイアログウィンドウ開く（ボディにカスタムプレハブを挿す型）
	public static T OpenDialog<T>(string aCustomDialogPrefab, string aTitle = null, string aBody = null, string aYesBtnLabel = null, string aNoBtnLabel = null, System.Action aOnClickYes = null, System.Action aOnClickNo = null, System.Action aOnClickClose = null) where T : MonoBehaviour
	{
		SplashManager.CloseSplash();

		parts_dialog_base partsDialogBase = GetDialogBase();
		if(partsDialogBase == null)
		{
			return null;
		}
		// The body prefab name becomes the dialog's identity for Close(), Close(string),
		// CloseAllPrefab and GetActivePrefab.
		partsDialogBase._PrefabName = aCustomDialogPrefab;

		GameObject goCustomDialog = GetCostomDialog(aCustomDialogPrefab) as GameObject;
		// The body goes under the shell's _Body and its scale is reset to one, the same reset as
		// for the shell.
		goCustomDialog.transform.parent = partsDialogBase._Body.transform;
		goCustomDialog.transform.localScale = Vector3.one;
		// The body starts inactive and is switched on only from the callback handed to
		// WaitThenCallbackRoutine, not in this call.
		goCustomDialog.SetActive(false);

		_instance.WaitThenCallbackRoutine(0, () =>
		{
			goCustomDialog.SetActive(true);
		} );

		if(aOnClickNo == null)
		{
			partsDialogBase.Open(aTitle, aBody, aYesBtnLabel, aNoBtnLabel, aOnClickYes, aOnClickNo, aOnClickClose, true);
		}
		else
		{
			partsDialogBase.Open(aTitle, aBody, aYesBtnLabel, aNoBtnLabel, aOnClickYes, aOnClickNo, aOnClickClose, false);
		}
		
		partsDialogBase.gameObject.SetLayerRecursively(LayerMask.NameToLayer("DIALOG_LAYER"));

		instance._DialogList.Add(partsDialogBase);
		// Returns the T component on the body, not the shell; the shell is reachable through
		// gLastCreatedDialog. GetComponent yields null when the body has no T.
		return goCustomDialog.GetComponent<T>();
	}

	// ここから下はシンプルダイアログ呼び出し

	//ボタンなしのダイアログウィンドウを開く
	public static parts_dialog_base OpenDialogNoButton (string aTitle = null, string aBody = null, System.Action aOnClickClose = null)
	{
		// Only this non-generic variant plays this sound; the generic OpenDialogNoButton<T> opens
		// silently.
		SoundManager.instance.PlaySE(1, 4);
		// Empty labels for both buttons and no No callback, so Open gets the flag value true.
		return OpenDialog(aTitle, aBody, string.Empty, string.Empty, null, null, aOnClickClose);
	}
		
	//ボタンなしのダイアログウィンドウを開く（カスタムプレハブ型）
	public static T OpenDialogNoButton<T>(string aCustomDialogPrefab, string aTitle = null, string aBody = null, System.Action aOnClickClose = null) where T : MonoBehaviour
	{
		// Same as the non-generic variant, but with a custom body and without the sound.
		return OpenDialog<T>(aCustomDialogPrefab, aTitle, aBody, string.Empty, string.Empty, null, null, aOnClickClose);
	}
		
	//ひとつボタンのダイアログウィンドウを開く
	public static parts_dialog_base OpenDialogOneButton (string aTitle = null, string aBody = null, string aYesBtnLabel = null, System.Action aOnClickYes = null, System.Action aOnClickClose = null)
	{
		// The No label is empty and aOnClickNo is null, so Open gets the flag value true.
		return OpenDialog(aTitle, aBody, aYesBtnLabel, string.Empty, aOnClickYes, null, aOnClickClose);
	}
		
	//ひとつボタンのダイアログウィンドウを開く（カスタムプレハブ型）
	public static T OpenDialogOneButton<T>(string aCustomDialogPrefab, string aTitle = null, string aBody = null, string aYesBtnLabel = null, System.Action aOnClickYes = null, System.Action aOnClickClose = null) where T : MonoBehaviour
	{
		return OpenDialog<T>(aCustomDialogPrefab, aTitle, aBody, aYesBtnLabel, string.Empty, aOnClickYes, null, aOnClickClose);
	}
		
	//ふたつボタンのダイアログウィンドウを開く
	public static parts_dialog_base OpenDialogTwoButton (string aTitle = null, string aBody = null, string aYesBtnLabel = null, string aNoBtnLabel = null, System.Action aOnClickYes = null, System.Action aOnClickNo = null, System.Action aOnClickClose = null)
	{
		// Passes everything through, so the Open flag depends on whether aOnClickNo is null.
		return OpenDialog(aTitle, aBody, aYesBtnLabel, aNoBtnLabel, aOnClickYes, aOnClickNo, aOnClickClose);
	}

	//ふたつボタンのダイアログウィンドウを開く（カスタムプレハブ型）
	public static T OpenDialogTwoButton<T>(string aCustomDialogPrefab, string aTitle = null, string aBody = null, string aYesBtnLabel = null, string aNoBtnLabel = null, System.Action aOnClickYes = null, System.Action aOnClickNo = null, System.Action aOnClickClose = null) where T : MonoBehaviour
	{
		return OpenDialog<T>(aCustomDialogPrefab, aTitle, aBody, aYesBtnLabel, aNoBtnLabel, aOnClickYes, aOnClickNo, aOnClickClose);
	}

	/// <summary>
	/// シンプルダイアログを開く
	/// </summary>
	public static T OpenSimpleDialog<T>() where T : MonoBehaviour
	{
		// The prefab is found by the full type name of T, so its name must contain that string;
		// for a type inside a namespace, the namespace is part of it.
		GameObject goDialogPrefab = instance.GetPrefab(typeof(T).FullName);
		if(goDialogPrefab)
		{
			// No shell is made here: the prefab itself is the dialog, it is not added to
			// _DialogList and gLastCreatedDialog is left unchanged, so Close() and CloseAll do not
			// reach it.
			GameObject dialog = Instantiate(goDialogPrefab) as GameObject;
			dialog.transform.parent = DialogManager.instance.transform;
			dialog.transform.localScale = Vector3.one;
			dialog.SetActive(false);

			_instance.WaitThenCallbackRoutine(0, () =>
			{
				dialog.SetActive(true);
				// gLastCreateSortDialog changes only when the activated dialog carries
				// Panel_FilterSortDialogBase, and only once the callback runs, not when this
				// method returns.
				Panel_FilterSortDialogBase dialogFilter = dialog.GetComponent<Panel_FilterSortDialogBase>();
				if (dialogFilter != null)
				{
					gLastCreateSortDialog = dialogFilter;
				}
			} );
			return dialog.GetComponent<T>();
		}

		// Null when no prefab name contains the type name.
		return null;
	}


	#region Dialog Create Methods
	// ダイアログ作成系処理

	/// <summary>
	/// メダル交換確認ダイアログを開く
	/// </summary>
	public static void OpenMedalExchangeConfirm(string aMedalName, int aMedalCount, int aRemainCount, IList<MEventRewards> aMEventRewardsList, System.Action aOnClickYes, int aGetRewardCount = 0)
	{
		// Yes goes straight to the caller; No and the close button both play sound (1, 2) and call
		// Close(), which acts on whichever dialog is topmost at that moment.
		dialog_body_medal_exchange_confirm dialog = OpenDialogTwoButton<dialog_body_medal_exchange_confirm>(
			"dialog_body_medal_exchange_confirm",
			string.Empty,
			string.Empty,
			"はい", "いいえ",
			aOnClickYes,
			()=>
			{
				SoundManager.instance.PlaySE(1, 2);
				Close();
			},
			()=>
			{
				SoundManager.instance.PlaySE(1, 2);
				Close();
			}
		);
		// The body is filled after the dialog is opened, through the component that
		// OpenDialogTwoButton<T> returned.
		dialog.SetBody(aMedalName, aMedalCount, aMEventRewardsList, aRemainCount, aGetRewardCount);
	}

	/// <summary>
	/// バトルメニューダイアログを開く
	/// </summary>
	public static void OpenBattleMenu()
	{

		// The build flag picks which body prefab opens; CloseBattleMenu makes the same test so it
		// closes the one that was opened.
		if(BuildEnvironment.isDevelopBuild)
		{
			OpenDialogNoButton<dialog_body_battle_menu>("dialog_body_battle_menu_develop", string.Empty, string.Empty, null);
		}
		else
		{
			OpenDialogNoButton<dialog_body_battle_menu>("dialog_body_battle_menu", string.Empty, string.Empty, null);
		}
	}

	/// <summary>
	/// バトルメニューダイアログを閉じる
	/// </summary>
	public static void CloseBattleMenu()
	{
		if(BuildEnvironment.isDevelopBuild)
		{
			// Close(string) matches names exactly, so this name does not close a menu opened under
			// the other name.
			DialogManager.Close("dialog_body_battle_menu_develop");
		}
		else
		{
			DialogManager.Close("dialog_body_battle_menu");
		}
	}

	public static void OpenBattleMapMenu()
	{
		OpenDialogNoButton<dialog_body_battle_map_menu>("dialog_body_battle_map_menu", string.Empty, string.Empty, null);
	}

	/// <summary>
	/// トップサポートダイアログを開く
	/// </summary>
	public static void OpenTopSupport()
	{
		// Both the "戻る" button and the close button play the same sound and close the topmost
		// dialog.
		OpenDialogOneButton<dialog_body_top_support>("dialog_body_top_support", string.Empty, string.Empty, "戻る",
			()=>
			{
				SoundManager.instance.PlaySE(1, 2);
				Close();
			},
			() =>
			{
				SoundManager.instance.PlaySE(1, 2);
				Close();
			}
		);
	}

	/// <summary>
	/// スキルセットエアスロット選択肢ダイアログ
	/// </summary>
	public static dialog_body_skillset_AirSlot OpenSkillSetAirSlot(TUserSkill selectSkill, Action setAction, Action cancelAction)
	{		
		dialog_body_skillset_AirSlot dialog = OpenDialogNoButton<dialog_body_skillset_AirSlot>
		(
			"dialog_body_skillset_AirSlot",
			string.Empty,
			string.Empty,
			null
		);

		// Delegates are immutable, so += builds a new combined delegate for this call only and the
		// caller's own delegate is not changed. The sound runs after the caller's handlers, and a
		// null argument leaves just the sound.
		setAction += ()=>
		{
			SoundManager.instance.PlaySE(1, 1);
		};
		
		cancelAction += ()=>
		{
			SoundManager.instance.PlaySE(1, 2);
		};

		// The body gets the extended actions; the shell has no buttons and no close callback of
		// its own.
		dialog.SetSkillSetAirSlot(selectSkill, setAction, cancelAction);

		return dialog;
	}

	/// <summary>
	/// スキルセット丸上書き選択肢ダイアログ
	/// </summary>
	public static void OpenSkillSetOverride(TUserEquipSlot usedTUserSlot, TUserSkill selectTUserSkill, Action setAction, Action useCoreStoneAction, Action cancelAction)
	{		
		dialog_body_skillset_override dialog = OpenDialogNoButton<dialog_body_skillset_override>
		(
			"dialog_body_skillset_override",
			string.Empty,
			string.Empty,
			null
		);

		// Same extension as in OpenSkillSetAirSlot: set and core stone get sound (1, 1), cancel
		// gets (1, 2), each after the caller's handlers.
		setAction += ()=>
		{
			SoundManager.instance.PlaySE(1, 1);
		};
		
		useCoreStoneAction += ()=>
		{
			SoundManager.instance.PlaySE(1, 1);
		};
		
		cancelAction += ()=>
		{
			SoundManager.instance.PlaySE(1, 2);
		};

		dialog.SetSkillSetOverride(usedTUserSlot, selectTUserSkill, setAction, useCoreStoneAction, cancelAction);
	}

	/// <summary>
	/// スキルセットで使う系のダイアログ表示するとき
	/// </summary>
	public static dialog_body_skillset_confirm OpenSkillSetComfirm(TUserEquip tUserEquip, int slot_no, Action okButtinAction)
	{		
		// Only the "確認" button has a callback, okButtinAction; the close button gets none.
		dialog_body_skillset_confirm dialog = OpenDialogOneButton<dialog_body_skillset_confirm>
		(
			"dialog_body_skillset_confirm",
			string.Empty,
			string.Empty,
			"確認",
			okButtinAction
		);

		dialog.SetWeaponPlateSlotNo(tUserEquip, slot_no);

		return dialog;
	}

	/// <summary>
	/// スキルリストダイアログを開く
	/// </summary>
	public static void OpenSkillList(Action aOnClose)
	{
		// aOnClose is wired to the OK button only.
		OpenDialogOneButton<dialog_body_skill_list>(
			"dialog_body_skill_list",
			string.Empty,
			string.Empty,
			"OK",
			aOnClose);
	}

	/// <summary>
	/// スキル合成確認ダイアログを開く
	/// </summary>
	public static void OpenSkillCompositionConfirm(TUserSkill aTUserSkillBase, TUserSkill aTUserSkillMaterial, int aCnt, int aGold, System.Action aOnClickYes)
	{
		dialog_body_skill_composition_confirm dialog = OpenDialogTwoButton<dialog_body_skill_composition_confirm>(
			"dialog_body_skill_composition_confirm",
			string.Empty,
			string.Empty,
			"はい", "いいえ",
			aOnClickYes,
			()=>
			{
				SoundManager.instance.PlaySE(1, 2);
				Close();
			});
		dialog.SetBody(aTUserSkillBase, aTUserSkillMaterial, aCnt, aGold);
		// gLastCreatedDialog is still this dialog's shell because nothing has been created since
		// OpenDialogTwoButton<T> returned.
		gLastCreatedDialog._AutoCloseYes = false;
	}
	
	/// <summary>
	/// エアースキル合成確認ダイアログを開く
	/// </summary>
	public static dialog_body_skill_composition_confirm OpenSkillCompositionConfirm(TUserEquipSlot aTUserEquipSlot, TUserSkill aTUserSkill, int aCnt, int aGold, System.Action aOnClickYes)
	{
		// This overload takes an equipment slot instead of a base skill, and it also returns the
		// body.
		dialog_body_skill_composition_confirm dialog = OpenDialogTwoButton<dialog_body_skill_composition_confirm>(
			"dialog_body_skill_composition_confirm",
			string.Empty,
			string.Empty,
			"はい", "いいえ",
			aOnClickYes,
			()=>
			{
				SoundManager.instance.PlaySE(1, 2);
				Close();
			});
		dialog.SetBody(aTUserEquipSlot, aTUserSkill, aCnt, aGold);
		gLastCreatedDialog._AutoCloseYes = false;

		return dialog;
	}

	// スキル合成結果ダイアログを開く
	static private dialog_body_skill_composition_result OpenSkillCompositionResultSub(int aRemainGoldPredict, TUserSkill aTUserSkillMaterial, int aUseSkillPredict, Action aOnClose)
	{
		dialog_body_skill_composition_result dialogBody;

		// Taken when the user's current gold is above the predicted remainder, that is, when less
		// gold was spent than predicted. Example: predicted remainder 700 and current gold 1000
		// give goldDidntUse 300.
		if(aRemainGoldPredict < UserDataManagerBase.t_user.gold)
		{
			int goldDidntUse = UserDataManagerBase.t_user.gold - aRemainGoldPredict;
			TUserSkill tUserSkillRemain = null;
			// Keeps the last visible skill with a negative num, since the loop has no break.
			foreach(TUserSkill tUserSkill in UserDataManager.instance._UserDataUp.visible_t_user_skill)
			{
				if(tUserSkill.num < 0)
				{
					tUserSkillRemain = tUserSkill;
				}
			}
			
			// num is negative, so this is the prediction plus num. Example: aUseSkillPredict 5 and
			// num -3 give skillDidntUse 2.
			int skillDidntUse = aUseSkillPredict - (tUserSkillRemain.num * -1);
			dialogBody =  OpenDialogOneButton<dialog_body_skill_composition_result>("dialog_body_skill_composition_result", string.Empty, string.Empty, "OK", 
				()=>
				{
					Close();
					OpenSkillCompositionDidntUse(aTUserSkillMaterial, skillDidntUse, goldDidntUse, aOnClose);
				},
				()=>
				{
					Close();
					OpenSkillCompositionDidntUse(aTUserSkillMaterial, skillDidntUse, goldDidntUse, aOnClose);
				}
			);
		}
		else
		{
			// When the gold went as predicted, aOnClose serves both the OK and close buttons and
			// no follow-up opens.
			dialogBody =  OpenDialogOneButton<dialog_body_skill_composition_result>("dialog_body_skill_composition_result", string.Empty, string.Empty, "OK", aOnClose, aOnClose);
		}

		return dialogBody;
	}

	public static dialog_body_skill_composition_result OpenSkillCompositionResult(TUserEquipSlot aTUserEquipSlotBase, TUserSkill aTUserSkillMaterial, int aUseSkillPredict, int aRemainGoldPredict, Action aOnClose)
	{
		dialog_body_skill_composition_result dialogBody = OpenSkillCompositionResultSub(aRemainGoldPredict, aTUserSkillMaterial, aUseSkillPredict, aOnClose);
		// The shared helper opens the dialog; this overload then fills the body from the slot and
		// returns it.
		dialogBody.SetBody(aTUserEquipSlotBase);

		return dialogBody;
	}

	public static void OpenSkillCompositionResult(TUserSkill aTUserSkillBase, TUserSkill aTUserSkillMaterial, int aUseSkillPredict, int aRemainGoldPredict, Action aOnClose)
	{
		dialog_body_skill_composition_result dialogBody = OpenSkillCompositionResultSub(aRemainGoldPredict, aTUserSkillMaterial, aUseSkillPredict, aOnClose);
		// Fills the body from both skills and returns nothing.
		dialogBody.SetBody(aTUserSkillBase, aTUserSkillMaterial);
	}
	public static  void OpenSkillCompositionDidntUse(TUserSkill aTUserSkill, int aSkillDidntUse, int aGoldDidntUse, Action aOnClose)
	{
		// Close() is appended after the caller's handler, and the combined delegate serves both
		// buttons.
		aOnClose += ()=>
		{
			Close();
		};
		
		dialog_body_skill_composition_didnt_use dialogBody =  OpenDialogOneButton<dialog_body_skill_composition_didnt_use>("dialog_body_skill_composition_didnt_use", string.Empty, string.Empty, "確認", aOnClose, aOnClose);
		dialogBody.SetBody(aTUserSkill, aSkillDidntUse, aGoldDidntUse);
	}

	public static void OpenEquipDetail(TUserEquip aTUserEquip, bool aChangeGender = false, System.Action aOnClose = null)
	{
		// The sound is appended to aOnClose, which is wired only to the OK button; the close
		// button has no callback.
		aOnClose += ()=>
		{
			SoundManager.instance.PlaySE(1, 1);
		};

		dialog_body_equip_detail dialogBodyEquipDetail = OpenDialogOneButton<dialog_body_equip_detail>("dialog_body_equip_detail", string.Empty, string.Empty, "OK", aOnClose);
		// changeGender is set right away, while the equipment itself is handed over in a callback
		// run through GameCoreRoot's WaitThenCallbackRoutine rather than in this call.
		dialogBodyEquipDetail.changeGender = aChangeGender;

		GameCoreRoot.instance.WaitThenCallbackRoutine(0, () =>
		{
			dialogBodyEquipDetail.SetTUserEquip(aTUserEquip);
		} );
	}

	public static void OpenEquipDetail(MEquip aMEquip, bool aChangeGender = false, System.Action aOnClose = null)
	{
		aOnClose += ()=>
		{
			SoundManager.instance.PlaySE(1, 1);
		};
		
		dialog_body_equip_detail dialogBodyEquipDetail = OpenDialogOneButton<dialog_body_equip_detail>("dialog_body_equip_detail", string.Empty, string.Empty, "OK", aOnClose);
		dialogBodyEquipDetail.changeGender = aChangeGender;
		GameCoreRoot.instance.WaitThenCallbackRoutine (0, () => {
			dialogBodyEquipDetail.SetMEquip (aMEquip);
		});
	}

	public static void OpenEquipDetail(int aCommodityType, int aCommodityId, bool aChangeGender = false, System.Action aOnClose = null)
	{
		aOnClose += ()=>
		{
			SoundManager.instance.PlaySE(1, 1);
		};

		// Only the m_equip commodity type opens a dialog; every other type returns without opening
		// anything.
		switch((CommodityType)aCommodityType)
		{
			case CommodityType.m_equip:
				// The id is turned into a string for the lookup, which happens now; setting the
				// body is deferred as in the other overloads.
				var mEquip = DatabaseHelper.GetMEquipById(aCommodityId.ToString());
				dialog_body_equip_detail dialogBodyEquipDetail = OpenDialogOneButton<dialog_body_equip_detail>("dialog_body_equip_detail", string.Empty, string.Empty, "OK", aOnClose);
				dialogBodyEquipDetail.changeGender = aChangeGender;
				GameCoreRoot.instance.WaitThenCallbackRoutine(0, () => {
					dialogBodyEquipDetail.SetMEquip(mEquip);
				});
			break;
		}
	}

	public static void OpenEquipDetailWithDiff(TUserEquip aTUserEquipNow, BattleParam aBattleParamBefore, BattleParam aBattleParamBeforeJewel, System.Action aOnClose, Panel_Evolution panelEvo = null)
	{
		// Unlike the other OpenEquipDetail methods, no sound is appended to aOnClose.
		dialog_body_equip_detail dialogBodyEquipDetail = OpenDialogOneButton<dialog_body_equip_detail>("dialog_body_equip_detail", string.Empty, string.Empty, "OK", aOnClose);
		// The evolution panel goes into the body now; the before and after stats are applied in
		// the deferred callback.
		dialogBodyEquipDetail.SetBody(panelEvo);

		GameCoreRoot.instance.WaitThenCallbackRoutine(0, () =>
		{
			dialogBodyEquipDetail.SetTUserEquip(aTUserEquipNow, aBattleParamBefore, aBattleParamBeforeJewel);
		} );
	}

	/// <summary>
	/// キャラ作成の確認ダイアログ
	/// </summary>
	public static void OpenCharaMakeConfirm(string name, int gender, int faceType, int hairType, int voiceType, bool isTutorial, Action okAction, Action cameraOffAction, Action cameraOnAction)
	{
		// Called directly before the dialog is built, so cameraOffAction must not be null.
		cameraOffAction();
		// cameraOnAction serves both the "やり直す" button and the close button, so either way back
		// turns the camera on again; OK goes to okAction.
		dialog_body_charamake dialogBodyCharaMake = OpenDialogTwoButton<dialog_body_charamake>("dialog_body_charamake", string.Empty, string.Empty, "OK", "やり直す", okAction, cameraOnAction, cameraOnAction);
		dialogBodyCharaMake.SetBody(name, gender, faceType, hairType, voiceType, isTutorial);
	}

	/// <summary>
	/// スキルセットスロット選択肢ダイアログ
	/// </summary>
	public static void OpenSkillSlotSelect(TUserEquip aTUserEquip, TUserSkill aTUserSkill, Action aOnApiSuccess)
	{
		// The "戻る" button has a null callback; the body receives aOnApiSuccess.
		dialog_body_skill_slot_select dialogBodySkillSlotSelect = OpenDialogOneButton<dialog_body_skill_slot_select>("dialog_body_skill_slot_select", string.Empty, string.Empty, "戻る", null);
		dialogBodySkillSlotSelect.SetBody(aTUserEquip, aTUserSkill, aOnApiSuccess);
	}

	/// <summary>
	/// チェックポイント開始確認
	/// </summary>
	public static void OpenContinueConfirm(List<StData> getChests)
	{
		var bs = BattleStage.instance;
		// Outside a battle stage no dialog opens.
		if (bs == null) return;

		var diag = OpenDialogTwoButton<dialog_body_continue>("dialog_body_continue", string.Empty, string.Empty, "はい", "いいえ",
			()=>
			{
				// Yes does nothing once the scene is no longer a battle scene, and continues only
				// when CheckContinueTime passes. The check reads BattleStage.instance at click
				// time, while the continue call goes to the stage captured at open.
				if (!SceneManager._isBattleScene) return;
				SoundManager.instance.PlaySE(1, 1);
				if (BattleStage.instance.CheckContinueTime())
				{
					bs.BattleContinueYes();
				}
			},
			bs.BattleContinueNo,
			bs.BattleContinueNo
		);
		diag.SetBody(getChests);
		// The close button is hidden and _AutoCloseYes turned off on the shell just created.
		gLastCreatedDialog.SetShowCloseButton(false);
		gLastCreatedDialog._AutoCloseYes = false;
	}

	/// <summary>
	/// 進化確認ダイアログ
	/// </summary>
	public static void OpenEvolutionRunConfirm(Panel_Evolution panelEvo, TUserEquip equip, TUserEquip evoEquip, string gold, Action aOnClickOk)
	{
		dialog_body_evolution dialogBodyEvolution = OpenDialogTwoButton<dialog_body_evolution>(
			"dialog_body_evolution",
			string.Empty,
			string.Empty,
			"はい", "いいえ",
			aOnClickOk,
			()=>
			{
				SoundManager.instance.PlaySE(1, 2);
				Close();
			}
		);
		// Same pattern as the other confirm dialogs: yes goes to the caller, No plays sound (1, 2)
		// and closes the topmost dialog, and the close button has no callback.
		dialogBodyEvolution.SetBody(panelEvo, equip, evoEquip, gold);
	}
	/// <summary>
	/// 強化確認ダイアログ
	/// </summary>
	public static dialog_body_equip_power_up_confirm OpenEquipPowerUpConfirm(TUserEquip aTUserEquip, MMaterial aMMaterial, int aUseMaterialNum, int aGetExp, int aUseGold, int aUseJewel, Action aOnClickOk)
	{
		dialog_body_equip_power_up_confirm dialogBodyEquipPowerUpConfirm = OpenDialogTwoButton<dialog_body_equip_power_up_confirm>(
			"dialog_body_equip_power_up_confirm",
			string.Empty,
			string.Empty,
			"はい", "いいえ",
			aOnClickOk,
			()=>
			{
				SoundManager.instance.PlaySE(1, 2);
				Close();
			}
		);
		// The body is filled from the caller's figures and returned.
		dialogBodyEquipPowerUpConfirm.SetBody(aTUserEquip, aMMaterial, aUseMaterialNum, aGetExp, aUseGold, aUseJewel);

		return dialogBodyEquipPowerUpConfirm;
	}

	/// <summary>
	/// 食材売却確認ダイアログ
	/// </summary>
	public static void OpenMaterialSellConfirm(TUserMaterial aTUserMaterial, int aCnt, Action aOnClickOk)
	{
		dialog_body_material_sell_confirm dialogBodyMaterialSellConfirm = OpenDialogTwoButton<dialog_body_material_sell_confirm>(
			"dialog_body_material_sell_confirm",
			string.Empty,
			string.Empty,
			"はい", "いいえ",
			aOnClickOk,
			()=>
			{
				SoundManager.instance.PlaySE(1, 2);
				Close();
			}
		);
		// No plays sound (1, 2) and closes the topmost dialog; the close button has no callback.
		dialogBodyMaterialSellConfirm.SetBody(aTUserMaterial, aCnt);
	}

	/// <summary>
	/// スキルストーンが足りない
	/// </summary>
	public static void OpenCoreStoneNotEnough(int aUseCnt, Action aOnClickYes, Action aOnClickNoClose)
	{
		// Close() is appended to the caller's handler; the combined delegate is the shell's close
		// callback and is also handed to the body.
		aOnClickNoClose += () =>
		{
			Close();
		};
		
		var dialog = OpenDialogNoButton<dialog_body_core_stone_not_enough>("dialog_body_core_stone_not_enough", string.Empty, string.Empty, aOnClickNoClose);
		dialog.SetBody(aUseCnt, aOnClickYes, aOnClickNoClose);
	}

	/// <summary>
	/// スキルストーン使用確認ダイアログを開く
	/// </summary>
	public static void OpenCoreStoneUseConfirm(int aUseCnt, Action aOnClickYes, Action aOnClickNoClose, Action OnOpenShop = null)
	{
		// Compares dia_all with the required count. Example: dia_all 0 and aUseCnt 1 open the
		// shortage dialog and return; dia_all 1 and aUseCnt 1 go on to the confirmation.
		if (UserDataManagerBase.t_user.dia_all < aUseCnt)
		{
			SoundManager.instance.PlaySE(1, 4);
			// In the shortage dialog, yes plays sound (1, 1), runs OnOpenShop if given, closes the
			// shortage dialog by name and opens the item shop.
			OpenCoreStoneNotEnough(aUseCnt, () =>
			{
				SoundManager.instance.PlaySE(1, 1);
				if (OnOpenShop != null) OnOpenShop();
				Close("dialog_body_core_stone_not_enough");
				ItemShop.instance.OpenShop();
			}, aOnClickNoClose);

			return;
		}

		var dialog = OpenDialogTwoButton<dialog_body_core_stone_use_confirm>(
			"dialog_body_core_stone_use_confirm",
			string.Empty,
			string.Empty,
			"使う", "やめる",
			aOnClickYes,
			aOnClickNoClose,
			aOnClickNoClose
		);
		// For tutorial users the "btn_no" entry in the shell's button dictionary is disabled.
		if (UserDataManagerBase.t_user.isTutorialUser)
		{
			gLastCreatedDialog._UIButtonDic["btn_no"].isEnabled = false;
		}
		dialog.SetBody(aUseCnt);
	}

	/// <summary>
	/// 「訓練所」ダイアログを開く
	/// </summary>
	/// <param name="titleId">称号ID</param>
	public static void OpenExerciseHallReward(int titleId)
	{
		// Both buttons play the same sound, close the topmost dialog and then set
		// parts_exercise_hall_top.pushButtonFlag.
		dialog_body_exercise_hall_reward dialog = OpenDialogOneButton<dialog_body_exercise_hall_reward>
			(
				"dialog_body_exercise_hall_reward",
				string.Empty,
				string.Empty,
				"確認",
				() =>
				{
					SoundManager.instance.PlaySE(1, 1);
					Close();
					parts_exercise_hall_top.pushButtonFlag = true;
				},
				() =>
				{
					SoundManager.instance.PlaySE(1, 1);
					Close();
					parts_exercise_hall_top.pushButtonFlag = true;
				}
			);
		dialog.SetItem(titleId);
	}

	// スキルセット交換のAPI送信
	private static void OpenSkillSetExchangeConfirmSub(parts_dialog_base aPartsDialogBase, TUserEquipSlot aTUserEquipSlotBefore, TUserSkill aTUserSkillSet, TUserEquip aTUserEquip, bool aUseCoreStone, Action aOnApiSuccess)
	{
		ApiEquipSlot apiEquipSlot = new ApiEquipSlot();
		// The API takes the core stone choice as the text "true" or "false" rather than as a bool.
		string useCoreStone = aUseCoreStone ? "true" : "false";

		// The request carries the equipment id plus the slot number, skill id and level. Success
		// runs aOnApiSuccess; failure opens a one-button dialog with the text SystemStrings gives
		// for the error code.
		apiEquipSlot.SendRequest(aTUserEquip.id, new SetSkillSlotData(aTUserEquipSlotBefore.no, aTUserSkillSet.skill_id, aTUserSkillSet.lv), useCoreStone,
			() =>
			{
				aOnApiSuccess();
			},
			() =>
			{
				int errorCode = apiEquipSlot.GetErrorCode();
				OpenDialogOneButton(string.Empty, SystemStrings.GetApiError(errorCode), "OK");
			});
	}

	/// <summary>
	/// スキルセット交換確認ダイアログを開く
	/// </summary>
	public static void OpenSkillSetExchangeConfirm(TUserEquipSlot aTUserEquipSlotBefore, TUserSkill aTUserSkillSet, TUserEquip aTUserEquip, Action aOnApiSuccess)
	{
		// Opens a shell without buttons; the body gets its three handlers through a deferred
		// callback.
		dialog_body_skill_set_excange_confirm dialogBodySkillSetExcangeConfirm = OpenDialogNoButton<dialog_body_skill_set_excange_confirm>("dialog_body_skill_set_excange_confirm", string.Empty, string.Empty, null);

		GameCoreRoot.instance.WaitThenCallbackRoutine(0, () =>
		{
			// The three handlers are, in order: set without core stones, go through the core stone
			// confirmation, and go back to slot selection.
			dialogBodySkillSetExcangeConfirm.SetBody(aTUserEquipSlotBefore, aTUserSkillSet,
				() =>
				{
					// gLastCreatedDialog is read when the handler fires, so it is whichever shell
					// was created last at that time.
					OpenSkillSetExchangeConfirmSub(gLastCreatedDialog, aTUserEquipSlotBefore, aTUserSkillSet, aTUserEquip, false, aOnApiSuccess);
				},
				() =>
				{
					Close("dialog_body_core_stone_not_enough");
					// One core stone is asked for. Yes resends with stones; the other path reopens
					// this exchange dialog and closes any shortage dialog.
					OpenCoreStoneUseConfirm(1,
						() =>
						{
							OpenSkillSetExchangeConfirmSub(gLastCreatedDialog, aTUserEquipSlotBefore, aTUserSkillSet, aTUserEquip, true, aOnApiSuccess);
						},
						() =>
						{
							OpenSkillSetExchangeConfirm(aTUserEquipSlotBefore, aTUserSkillSet, aTUserEquip, aOnApiSuccess);
							Close("dialog_body_core_stone_not_enough");
						},
						null);
				},
				() =>
				{
					Close("dialog_body_core_stone_not_enough");
					// Closes any shortage dialog and returns to slot selection with the same
					// equipment and skill.
					OpenSkillSlotSelect(aTUserEquip, aTUserSkillSet, aOnApiSuccess);
				});
		} );
	}

	/// <summary>
	/// 空きスロットへのスキルセット確認ダイアログを開く
	/// </summary>
	public static void OpenSkillSetToEmpty(TUserEquipSlot aTUserEquipSlotBefore, TUserSkill aTUserSkillSet, TUserEquip aTUserEquip, Action aOnApiSuccess)
	{
		dialog_body_skill_set_to_empty dialog = OpenDialogTwoButton<dialog_body_skill_set_to_empty>(
			"dialog_body_skill_set_to_empty",
			string.Empty,
			string.Empty,
			"セットする", "もどる",
			() =>
			{
				ApiEquipSlot apiEquipSlot = new ApiEquipSlot();
				// Sent without core stones; success runs aOnApiSuccess and the failure callback
				// does nothing.
				apiEquipSlot.SendRequest(aTUserEquip.id, new SetSkillSlotData(aTUserEquipSlotBefore.no, aTUserSkillSet.skill_id, aTUserSkillSet.lv), "false",
					() =>
					{
						aOnApiSuccess();
					},
					() =>
					{
					});
			},
			() =>
			{
				// "もどる" returns to slot selection; the close button has no callback.
				OpenSkillSlotSelect(aTUserEquip, aTUserSkillSet, aOnApiSuccess);
			}
		);
		dialog.SetBody(aTUserEquipSlotBefore, aTUserSkillSet);
	}

	/// <summary>
	/// チャット選択ダイアログを開く
	/// </summary>
	public static void OpenChatSelect()
	{
		dialog_body_chat_select dialog = OpenDialogOneButton<dialog_body_chat_select>("dialog_body_chat_select", string.Empty, string.Empty, "OK");
		// The body's SendApi is assigned as the shell's onOpen after Open has already run.
		gLastCreatedDialog.onOpen = dialog.SendApi;
	}

	/// <summary>
	/// ソート・フィルター選択ダイアログを開く
	/// </summary>
	public static void OpenSortFilterSelect(parts_filter_sort aPartsFilterSort)
	{
		// Only the "戻る" button gets a handler, which plays sound (1, 1); the close button has
		// none.
		dialog_body_filter_sort_select dialog = OpenDialogOneButton<dialog_body_filter_sort_select>("dialog_body_filter_sort_select", string.Empty, string.Empty, "戻る",
			() =>
			{
				SoundManager.instance.PlaySE(1, 1);
			});
		dialog.InitFilterSort(aPartsFilterSort);
	}

	/// <summary>
	/// ユーザー情報詳細ダイアログを開く
	/// </summary>
	public static void OpenUserInfoDetail(PublicUserData userInfo, bool isRanking = false)
	{
		// Stored in the static field before the dialog opens; it stays there until the next call.
		DialogManager.isRanking = isRanking;
		dialog_body_user_info_detail dialog = OpenDialogOneButton<dialog_body_user_info_detail>("dialog_body_user_info_detail", string.Empty, string.Empty, "OK",
			() =>
			{
				SoundManager.instance.PlaySE(1, 1);
				parts_user_info_detail.CheckComments();
				// The OK path calls Panel_TownMenu only in the town scene, while the close path
				// below calls it without checking the scene.
				if (SceneManager._isTownScene)
				{
					Panel_TownMenu.instance.ClickMenuNoSound();
				}
				Close();
			},
			() =>
			{
				SoundManager.instance.PlaySE(1, 1);
				parts_user_info_detail.CheckComments();
				Panel_TownMenu.instance.ClickMenuNoSound();
				Close();
			});
		dialog.SetUserInfo(userInfo);
	}

	/// <summary>
	/// ガチャのWボーナスダイアログを開く
	/// </summary>
	public static void OpenGachaWBonus(TGachaResult[] result)
	{
		dialog_body_gacha_wbonus dialog = OpenDialogOneButton<dialog_body_gacha_wbonus>("dialog_body_gacha_wbonus", string.Empty, string.Empty, "はい",
			() =>
			{
				// Both buttons close first and then play the sound.
				Close();
				SoundManager.instance.PlaySE(1, 1);
			},
			() =>
			{
				Close();
				SoundManager.instance.PlaySE(1, 1);
			});
		dialog.SetBody(result);
	}

	/// <summary>
	/// ガチャのおまけダイアログを開く
	/// </summary>
	public static parts_dialog_base OpenGachaBonus(TGachaBonus bonus, System.Action OnClose)
	{
		dialog_body_gacha_OMAKE dialog = OpenDialogOneButton<dialog_body_gacha_OMAKE>("dialog_body_gacha_OMAKE", string.Empty, string.Empty, "はい",
			() =>
			{
				SoundManager.instance.PlaySE(1, 1);
				// Closes whichever shell gLastCreatedDialog points to when the button fires, then
				// runs OnClose if one was given.
				gLastCreatedDialog.Close();
				if (OnClose != null) OnClose();
			},
			() =>
			{
				SoundManager.instance.PlaySE(1, 1);
				gLastCreatedDialog.Close();
				if (OnClose != null) OnClose();
			});
		dialog.SetBody(bonus);
		// Returns the shell, not the body.
		return gLastCreatedDialog;
	}

	/// <summary>
	/// 分解確認ダイアログを開く
	/// </summary>
	public static void OpenDecompositionConfirm(string icon_name, TUserEquip select_tuser_equip, System.Action aOnClickYes, System.Action aOnClickNo)
	{
		// Both handlers come from the caller, and the close button has no callback.
		dialog_body_decomposition dialog = OpenDialogTwoButton<dialog_body_decomposition>(
			"dialog_body_decomposition",
			string.Empty,
			string.Empty,
			"はい", "いいえ",
			aOnClickYes,
			aOnClickNo
		);
		dialog.SetBody(icon_name, select_tuser_equip);
	}

	/// <summary>
	/// 一括分解確認ダイアログを開く
	/// </summary>
	public static void OpenMultipleDecompositionConfirm(List<TUserEquip> selectTUserEquipList, System.Action aOnClickYes, System.Action aOnClickNo)
	{
		dialog_body_multiple_decomposition dialog = OpenDialogTwoButton<dialog_body_multiple_decomposition>(
			"dialog_body_multiple_decomposition",
			string.Empty,
			string.Empty,
			"はい", "いいえ",
			aOnClickYes,
			aOnClickNo
		);
		dialog.SetBody(selectTUserEquipList);
	}

	/// <summary>
	/// 分解結果ダイアログを開く
	/// </summary>
	public static parts_dialog_base OpenDecompositionComplete(MMaterial[] mMaterial, MSkill[] mSkill)
	{
		dialog_body_decomposition_result dialog = OpenDialogOneButton<dialog_body_decomposition_result>("dialog_body_decomposition_result", string.Empty, string.Empty, "確認",
			() =>
			{
				SoundManager.instance.PlaySE(1, 1);
				// Closes by name rather than the topmost dialog, so this dialog is found even when
				// another one has opened above it.
				Close("dialog_body_decomposition_result");
			});
		dialog.SetBody(mMaterial, mSkill);
		return gLastCreatedDialog;
	}

	/// <summary>
	/// 一括分解結果ダイアログを開く
	/// </summary>
	public static parts_dialog_base OpenMultipleDecompositionComplete(Dictionary<MMaterial, int> mMaterialDic, Dictionary<MSkill, int> mSkillDic)
	{
		dialog_body_multiple_decomposition_result dialog = OpenDialogOneButton<dialog_body_multiple_decomposition_result>("dialog_body_multiple_decomposition_result", string.Empty, string.Empty, "確認",
			() =>
			{
				SoundManager.instance.PlaySE(1, 1);
				Close("dialog_body_multiple_decomposition_result");
			});
		dialog.SetBody(mMaterialDic, mSkillDic);
		return gLastCreatedDialog;
	}

	// クエスト出発確認ダイアログ
	public static void OpenQuestSelectConfirm(string area_name,string quest_name,int location_id,System.Action aOnClickYes, Action aOnClickNo)
	{
		dialog_body_departure dialog = OpenDialogTwoButton<dialog_body_departure>(
			"dialog_body_departure",
			string.Empty,
			string.Empty,
			"はい", "いいえ",
			aOnClickYes,
			aOnClickNo
		);
		// _AutoCloseYes is turned off before the body is filled; the close button has no callback.
		gLastCreatedDialog._AutoCloseYes = false;
		dialog.SetBody(area_name, quest_name, location_id);
	}

	// アリーナ出発確認ダイアログ
	public static void OpenArenaQuestSelectConfirm(int nowTicket,int useTicketNum, string area_name,string quest_name, int location_id,System.Action aOnClickYes, Action aOnClickNo)
	{
		dialog_body_arena_departure dialog = OpenDialogTwoButton<dialog_body_arena_departure>(
			"dialog_body_arena_departure",
			string.Empty,
			string.Empty,
			"はい", "いいえ",
			aOnClickYes,
			aOnClickNo
		);
		// The body takes the ticket counts in the order used, then current, the reverse of this
		// method's parameters.
		dialog.SetBody(useTicketNum, nowTicket, area_name, quest_name, location_id);
	}
	#endregion

	public static void OpenAgreementConfirm (Action OnClickYes)
	{
		// The close callback is an empty lambda and both close buttons are hidden below; the yes
		// action reaches the body through SetBody.
		dialog_body_agreement_confirm dialogBodyAgreementConfirm = OpenDialogNoButton<dialog_body_agreement_confirm>("dialog_body_agreement_confirm", string.Empty, string.Empty, () =>
		{

		});
		dialogBodyAgreementConfirm.SetBody(OnClickYes);
		gLastCreatedDialog.SetShowCloseButton(false);
		gLastCreatedDialog.SetShowCloseOneButton(false);
	}

	/// <summary>
	/// TownWifiノ説明表示
	/// </summary>
	public static void OpenWifiConfirm (float closeTime)
	{
		dialog_body_wifi_confirm dialogBodyWifiConfirm = OpenDialogOneButton<dialog_body_wifi_confirm>(
			"dialog_body_wifi_confirm",
			string.Empty,
			string.Empty,
			"OK", null, null);
		// closeTime goes to the body; both close buttons on the shell are hidden.
		dialogBodyWifiConfirm.SetAutoCloseTime(closeTime);
		gLastCreatedDialog.SetShowCloseButton(false);
		gLastCreatedDialog.SetShowCloseOneButton(false);
	}

	/// <summary>
	/// チュートリアル後のガイダンスを開く
	/// </summary>
	public static void OpenAfterTutorial(float closeTime, bool isFirst = true)
	{
		dialog_body_after_tutorial dialogBodyAfterTutorial;
		// The first showing opens without buttons and plays a sound; later showings get an OK
		// button and are limited to one at a time through the static activeInstance.
		if (isFirst)
		{
			SoundManager.instance.PlaySE(1, 4);

			dialogBodyAfterTutorial = OpenDialogNoButton<dialog_body_after_tutorial>("dialog_body_after_tutorial");
		}
		else
		{
			// Returns early while an earlier instance is still recorded.
			if (dialog_body_after_tutorial.activeInstance) return;

			// closeAction is a static hook on the body type; this one reactivates every child of
			// TownScene's fukidashiRoot.
			dialog_body_after_tutorial.closeAction = ()=>
			{
				for(int i=0; i<TownScene.instance.fukidashiRoot.gameObject.transform.childCount; i++)
				{
					TownScene.instance.fukidashiRoot.gameObject.transform.transform.GetChild(i).gameObject.SetActive(true);
				}
			};

			dialogBodyAfterTutorial = OpenDialogOneButton<dialog_body_after_tutorial>(
				"dialog_body_after_tutorial",
				string.Empty,
				string.Empty,
				"OK",
				() =>
				{
					// OK clears activeInstance before closing, which lets a later call open a new
					// one.
					dialog_body_after_tutorial.activeInstance = null;
					SoundManager.instance.PlaySE(1, 1);
					Close();
				});
				dialog_body_after_tutorial.activeInstance = dialogBodyAfterTutorial;
		}

		// Both branches then share the auto close time, the body setup and the hiding of the
		// shell's close buttons.
		dialogBodyAfterTutorial.SetAutoCloseTime(closeTime);
		dialogBodyAfterTutorial.SetBody(isFirst);
		gLastCreatedDialog.SetShowCloseButton(false);
		gLastCreatedDialog.SetShowCloseOneButton(false);
	}

	/// <summary>
	/// バトルマップじゃなくても指定ダイアログを生成する
	/// </summary>
	public static parts_dialog_base OpenBattleMapTutorial(string aTitle = null, string aBody = null, string aYesBtnLabel = null, string aNoBtnLabel = null, System.Action aOnClickYes = null)
	{
		// Unlike OpenDialog, the splash is not closed, the shell keeps its layer, and the No and
		// close callbacks are null; the dialog is still added to _DialogList.
		parts_dialog_base partsDialogBase = GetDialogBase();
		if(partsDialogBase == null)
		{
			return null;
		}

		partsDialogBase.Open(aTitle, aBody, aYesBtnLabel, null, aOnClickYes, null, null, true);

		instance._DialogList.Add(partsDialogBase);
		return partsDialogBase;
	}

	public static void OpenPopUpImage(Type type, string category ,string path, System.Action OnClose = null)
	{
		// The chat labels are hidden while the image shows and are turned back on by the close
		// handler given to the body.
		ChatLabelManager.instance.gameObject.SetActive(false);
		dialog_body_popup_image dialogBodyPopUpImage = OpenDialogNoButton<dialog_body_popup_image>("dialog_body_popup_image", string.Empty, string.Empty, null);
		// The handler runs OnClose if any, then Close() on the topmost dialog, then turns the chat
		// labels back on.
		dialogBodyPopUpImage.SetBody(type, category, path, () => { if (OnClose != null) OnClose(); Close(); ChatLabelManager.instance.gameObject.SetActive(true); } );
	}

	/// <summary>
	/// 引き継ぎコードダイアログ（ビルド号数によって処理が異なるダイアログ）を開く
	/// </summary>
	public static void OpenTakeoverCore()
	{
		// Both takeover methods open the same prefab and differ only in which page of the
		// controller they show.
		UserMigrationController dialogBodyAfterTakeOverCode = OpenDialogNoButton<UserMigrationController>("dialog_TakeoverCode", string.Empty, string.Empty, null);
		dialogBodyAfterTakeOverCode.OnOpenDistPage();
	}

	/// <summary>
	/// 引き継ぎコードダイアログ（パブリッシャービルドの時の処理が異なる）を開く
	/// </summary>
	public static void OpenTakeoverCore_Publisher()
	{
		UserMigrationController dialogBodyAfterTakeOverCode = OpenDialogNoButton<UserMigrationController>("dialog_TakeoverCode", string.Empty, string.Empty, null);
		dialogBodyAfterTakeOverCode.OnOpenPublishPage();
	}

	/// <summary>
	/// ルーム変更確認ダイアログを開く
	/// </summary>
	public static void OpenRoomChangeCofirm(string pass, string title, System.Action goTownButtonAction)
	{
		// The method group Close resolves to the parameterless Close() because the callback is an
		// Action, so the close button dismisses the topmost dialog.
		dialog_body_roomchage_NEW_confirm dialogBodyRoomChangeConfirm = OpenDialogNoButton<dialog_body_roomchage_NEW_confirm>
				("dialog_body_roomchage_NEW_confirm", string.Empty, string.Empty, Close);
		dialogBodyRoomChangeConfirm.SetBody(pass, title, goTownButtonAction);
	}

	/// <summary>
	/// 年齢確認パスワード入力ダイアログ
	/// </summary>
	public static void OpenShopAgeConfirm(System.Action onSuccess = null, bool parentalWarn = false, parts_shop_buy partsShopBuy = null)
	{
		// The optional shop part's IsBuy is reset before the dialog opens.
		if (partsShopBuy != null) partsShopBuy.IsBuy = false;
		dialog_body_shop_age_confirm dialogBodyAgeConfirm = OpenDialogNoButton<dialog_body_shop_age_confirm>
				("dialog_body_shop_age_confirm", string.Empty, string.Empty, Close);
		dialogBodyAgeConfirm.SetBody();

		// The callbacks are set on the body after SetBody has run.
		dialogBodyAgeConfirm.onSuccess = onSuccess;
		dialogBodyAgeConfirm.dispatchParentalWarn = parentalWarn;
	}

	/// <summary>
	/// 年齢確認生年月日入力ダイアログ
	/// </summary>
	public static void OpenShopInputAge(System.Action onSuccess = null, parts_shop_buy partsShopBuy = null)
	{
		if (partsShopBuy != null) partsShopBuy.IsBuy = false;
		dialog_body_shop_input_age dialogBodyAge = OpenDialogNoButton<dialog_body_shop_input_age>
			("dialog_body_shop_input_age", string.Empty, string.Empty, Close);

		// This dialog gets no SetBody call; only onSuccess is assigned.
		dialogBodyAge.onSuccess = onSuccess;
	}
	/// <summary>
	/// 保護者認証ダイアログ
	/// </summary>
	public static void OpenShopShopParentalAuth(System.Action onSuccess = null)
	{
		// The close callback is null here, unlike the two age dialogs, which pass Close.
		dialog_body_shop_parental_authority dialogBodyAge = OpenDialogNoButton<dialog_body_shop_parental_authority>
			("dialog_body_shop_parental_authority", string.Empty, string.Empty, null);
		dialogBodyAge.SetBody();

		dialogBodyAge.onSuccess = onSuccess;
	}

	#region イベント出発用ダイアログ
	/// <summary>
	/// クエスト出発確認ダイアログ
	/// </summary>
	public static void OpenEventDeparture(int syouhiStamina, string areaName,string questName, System.Action yesAction, System.Action noAction)
	{
		// noAction serves both the "いいえ" and close buttons; _AutoCloseYes is turned off
		// afterwards.
		dialog_body_event_departure dialog = OpenDialogTwoButton<dialog_body_event_departure>(
			"dialog_body_event_departure",
			string.Empty,
			string.Empty,
			"はい", "いいえ",
			yesAction,
			noAction,
			noAction
		);
		gLastCreatedDialog._AutoCloseYes = false;
		dialog.SetBody(syouhiStamina,areaName,questName);
	}

	public static void OpenEventNoStamina(System.Action backAction, System.Action coreStoneAction, System.Action josenyakuAction)
	{
		// backAction is the shell's close callback as well as the first button's action.
		dialog_body_nostamina dialog = OpenDialogNoButton<dialog_body_nostamina>(
			"dialog_body_nostamina",
			string.Empty,
			string.Empty,
			backAction
		);
		// Each wrapper calls the caller's action at click time.
		dialog.SetBody(
			//一つ目のボタン時の処理
			()=>
			{
				backAction();
			},
			//２つ目のボタン時の処理
			()=>
			{
				coreStoneAction();
			},
			//３つ目のボタン時の処理
			()=>
			{
				josenyakuAction();
			}
		);
	}

	/// <summary>
	/// スタミナ回復確認ダイアログ
	/// </summary>
	public static void OpenEventCureStamina(System.Action yesAction, System.Action noAction,bool coreStoneFlag)
	{
		dialog_body_cure_stamina dialog = OpenDialogTwoButton<dialog_body_cure_stamina>(
			"dialog_body_cure_stamina",
			string.Empty,
			string.Empty,
			"はい", "いいえ",
			yesAction,
			noAction,
			noAction
		);
		// Same pattern as OpenEventDeparture, with coreStoneFlag passed to the body.
		gLastCreatedDialog._AutoCloseYes = false;
		dialog.SetBody(coreStoneFlag);
	}

	#endregion
	
	public static void OpenExerciseHallHelp1 (Action onClose)
	{
		// "次へ" closes this page and opens the second, carrying onClose along; the close button has
		// no callback.
		dialog_body_ExerciseHall_Help1 help = OpenDialogOneButton<dialog_body_ExerciseHall_Help1>("dialog_body_ExerciseHall_Help1", string.Empty, string.Empty, "次へ", () =>
		{
			SoundManager.instance.PlaySE(1, 1);
			Close();
			OpenExerciseHallHelp2(onClose);
		}, null);
	}

	public static void OpenExerciseHallHelp2 (Action onClose)
	{
		// onClose handles both the OK and close buttons of the last page.
		dialog_body_ExerciseHall_Help2 help = OpenDialogOneButton<dialog_body_ExerciseHall_Help2>("dialog_body_ExerciseHall_Help2", string.Empty, string.Empty, "OK", onClose, onClose);
	}

	public static void OpenRankingHelp1 ()
	{
		// Two-page chain; only the first page's "次へ" leads on, and both pages close the topmost
		// dialog with sound (1, 1).
		dialog_body_Ranking_Help1 help = OpenDialogOneButton<dialog_body_Ranking_Help1>("dialog_body_Ranking_Help1", string.Empty, string.Empty, "次へ", () =>
		{
			SoundManager.instance.PlaySE(1, 1);
			Close();
			OpenRankingHelp2();
		}, null);
	}

	public static void OpenRankingHelp2 ()
	{
		dialog_body_Ranking_Help2 help = OpenDialogOneButton<dialog_body_Ranking_Help2>("dialog_body_Ranking_Help2", string.Empty, string.Empty, "OK", () =>
		{
			SoundManager.instance.PlaySE(1, 1);
			Close();
		}, null);
	}

	public static void OpenTownRockHelp1 ()
	{
		// Same two-page chain as the ranking help.
		dialog_body_TownRock_Help1 help = OpenDialogOneButton<dialog_body_TownRock_Help1>("dialog_body_TownRock_Help1", string.Empty, string.Empty, "次へ", () =>
		{
			SoundManager.instance.PlaySE(1, 1);
			Close();
			OpenTownRockHelp2();
		}, null);
	}

	public static void OpenTownRockHelp2 ()
	{
		dialog_body_TownRock_Help2 help = OpenDialogOneButton<dialog_body_TownRock_Help2>("dialog_body_TownRock_Help2", string.Empty, string.Empty, "OK", () =>
		{
			SoundManager.instance.PlaySE(1, 1);
			Close();
		}, null);
	}

	public static void OpenMissionHelp1()
	{
		dialog_body_MissionQuest_Help1 help = OpenDialogOneButton<dialog_body_MissionQuest_Help1>("dialog_body_MissionQuest_Help1", string.Empty, string.Empty, "次へ", 
		() =>
		{
			SoundManager.instance.PlaySE(1, 1);
			Close();
			OpenMissionHelp2();
		}, 
		null);
	}

	public static void OpenMissionHelp2 ()
	{
		dialog_body_MissionQuest_Help2 help = OpenDialogOneButton<dialog_body_MissionQuest_Help2>("dialog_body_MissionQuest_Help2", string.Empty, string.Empty, "次へ", () =>
		{
			SoundManager.instance.PlaySE(1, 1);
			// The local player's dontMove is cleared before the dialog closes.
			PlayerCharacter.LocalPlayer.dontMove = false;
			Close();
		}, null);
	}

	public static void OpenLimitQuestHelp ()
	{
		dialog_body_LimitQuest_Help help = OpenDialogOneButton<dialog_body_LimitQuest_Help>("dialog_body_LimitQuest_Help", string.Empty, string.Empty, "次へ", () =>
		{
			SoundManager.instance.PlaySE(1, 1);
			// Releases the local player the same way as OpenMissionHelp2.
			PlayerCharacter.LocalPlayer.dontMove = false;
			Close();
		}, null);
	}
	
	public static void OpenScenarioQuestHelp ()
	{
		dialog_body_ScenarioQuest_Help help = OpenDialogOneButton<dialog_body_ScenarioQuest_Help>("dialog_body_ScenarioQuest_Help", string.Empty, string.Empty, "次へ", () =>
		{
			SoundManager.instance.PlaySE(1, 1);
			// Releases the local player the same way as OpenMissionHelp2.
			PlayerCharacter.LocalPlayer.dontMove = false;
			Close();
		}, null);
	}

	public static void OpenNoCoreStoneBattleAlart(Action battleStartAction,Action buyAction)
	{
		// battleStartAction is both the shell's close callback and passed to the body together
		// with buyAction.
		dialog_body_NoCoreStoneBattleAlart dialogBodyNoCoreStoneBattleAlart = OpenDialogNoButton<dialog_body_NoCoreStoneBattleAlart>("dialog_body_NoCoreStoneBattleAlart", string.Empty, string.Empty, battleStartAction);
        dialogBodyNoCoreStoneBattleAlart.SetBody(buyAction, battleStartAction);
	}

	public static void OpenPanelMissionPanelSelectOneButtonDialog(System.Action oKAction, PanelMissionDialogState dialogState, MPanelSet mPanelSet, MPanel mPanel = null)
	{
        // oKAction handles both OK and close; the body is filled from the mission state and sets.
        dialog_body_panelmission_info panelMissionInfoDialog = OpenDialogOneButton<dialog_body_panelmission_info>("dialog_body_panelmission_info", string.Empty, string.Empty, "OK", oKAction, oKAction);
        panelMissionInfoDialog.SetPanelMissionInfo(dialogState, mPanelSet, mPanel);
	}
	public static void OpenPanelMissionPanelSelectTwoButtonDialog(System.Action yesAction, System.Action noAction, PanelMissionDialogState dialogState, MPanelSet mPanelSet, MPanel mPanel)
	{
        // noAction handles both No and close.
        dialog_body_panelmission_info panelMissionInfoDialog = OpenDialogTwoButton<dialog_body_panelmission_info>("dialog_body_panelmission_info", string.Empty, string.Empty, "はい","いいえ",yesAction, noAction, noAction);
        panelMissionInfoDialog.SetPanelMissionInfo(dialogState, mPanelSet, mPanel);
	}

	public static void OpenCacheClearDialog ()
	{
		dialog_body_CacheClear cacheClearDialog = OpenDialogTwoButton<dialog_body_CacheClear>("dialog_body_CacheClear", string.Empty, string.Empty, "実行する", "戻る",
		() =>
		{
			SoundManager.instance.PlaySE(1, 1);

			// The flag is set before either cache path runs.
			DownloadManager.isInitDownload = true;

			//DownloadManagerのアクティブ状態から判定して、初回起動と異なりDownloadManagerのインスタンスが必ずあるかは保証しない
			//Finalizeから初期化処理でメモリ・キャッシュの解放（同タイミングで再ダウンロードのフラグが立つ）が、最も確実にキャッシュを取り除ける
			if (DownloadManager.instance != null)
			{
				DownloadManager.instance.InitDownloadConditions(true);
			}
			else 
			{
				// Caching.CleanCache clears Unity's cache of downloaded asset bundles.
				Caching.CleanCache();
			}

			// The completion dialog's OK plays a sound and closes every dialog through CloseAll.
			OpenDialogOneButton("再取得準備の完了", "ゲームデータの再取得ができる状態になりました。\nタイトル画面に戻ります。", "OK",
				() =>
				{
					SoundManager.instance.PlaySE(1, 1);
					CloseAll();
				});
		},
		() =>
		{
			// Cancel plays sound (1, 2) and closes the topmost dialog.
			SoundManager.instance.PlaySE(1, 2);
			Close();
		}
		);
	}

	/// <summary>
	/// ショップチケット使用確認ダイアログ
	/// </summary>
	public static void OpenGameLibTicketDialog(Action confirm, ShopTicketType gachaTicketType, List<ShopTicketResult> shopTicket, int validDays = -1, string validEndTime = null)
	{
		// The "確認" button calls confirm through a wrapper; the close button has no callback.
		dialog_body_shop_ticket_confirm dialog = OpenDialogOneButton<dialog_body_shop_ticket_confirm>("dialog_body_shop_ticket_confirm", string.Empty, string.Empty, "確認", () =>
		{
			confirm();
		});
		// When not given, validDays -1 and a null validEndTime are passed on unchanged.
		dialog.SetBody(gachaTicketType, shopTicket, validDays, validEndTime);
	}

	/// <summary>
	/// 接続中ダイアログ
	/// </summary>
	public static void OpenConectingNow()
	{
		// 既存の接続中ダイアログは消しておく
		CloseAllPrefab("dialog_body_ConectingNow", true);
		// The sound plays at once, while the dialog itself appears later.
		SoundManager.instance.PlaySE(1, 4);

		// The dialog is created in the callback handed to WaitThenCallbackRoutine with 1, not now,
		// so a close by name issued before that callback runs finds nothing. Close() skips this
		// dialog by name, and CloseAll closes it first.
		GameCoreRoot.instance.WaitThenCallbackRoutine(1, () =>
		{
			OpenDialogNoButton<dialog_body_ConectingNow>("dialog_body_ConectingNow", string.Empty, string.Empty, () =>
			{
			});
		} );
	}

}
