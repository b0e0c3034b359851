#if UNITY_EDITOR || _DEBUG || _DEBUGLOGFATAL
#define _DEBUGLOG
#endif
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;

public class EnemySymbol : DefaultManagedExecInEdit
{
	public enum RepopType
	{
		foton_controled,
		local_controled
	}

	public const int _HideSec = 60;
	public bool _SymbolDirReverse = false;
	public GameObject _GoTargetIcon;
	public GameObject _GoSymbolParts;
	public LinkUIToWorld _LinkUIToWorld;
	public int _SymbolId;
	public float _Radius;
	public float _ScenarioRadius;
	public bool scenarioFlag = false;
	public bool _IsSendJoinOrder = false;
	public static bool gIsResume = false;
	[System.NonSerialized]
	public BattleRoomInfo _BattleRoomInfoDest = null;
	private List<EnemySymbolHitBox> _EnemySymbolHitBoxList = new List<EnemySymbolHitBox>();
	[System.NonSerialized]
	private List<BattleRoomInfo> _BattleRoomInfoListRareHelp = new List<BattleRoomInfo>();
	[System.NonSerialized]
	private List<BattleRoomInfo> _BattleRoomInfoListHelp = new List<BattleRoomInfo>();
	[System.NonSerialized]
	private List<BattleRoomInfo> _BattleRoomInfoListRare = new List<BattleRoomInfo>();
	[System.NonSerialized]
	private List<BattleRoomInfo> _BattleRoomInfoListNone = new List<BattleRoomInfo>();
	private GameObject _TxtOk = null;
	private GameObject _TxtFull = null;
	private GameObject _IconRare = null;
	private GameObject _IconHelp = null;
	private GameObject _FxSmoke = null;
	public GameObject _Barrier = null;
	private bool _HitCheck = false;
	private bool _HideF = false;
	private bool _isHidedSymbol = false;
	private DateTime _HideTime;
	public static bool gEntered = false;
	public static Vector3 gExitWinPos = new Vector3();
	public static Vector3 gExitLoosePos = new Vector3();
	public static EnemySymbol _LastHitSymbol = null;

	public bool _Hit = false;
	public SkeletonAnimation _SkeletonAnimation = null;
	public GameObject _GoBossSymbol = null;
	public GameObject _goSymbol;

	private SpriteRenderer[] _BossSprites = null;
	private Animator _BossAnimator = null;

	public bool _IsTarget = false;
	private Action _CallBackIn = null;
	private Action _CallBackOut = null;
	private GameObject _AppearObj = null;

	public GameObject _barrierObj;
	public RepopType _RepopType = RepopType.foton_controled;

	private bool _IsRepopNow = false;

	protected override void AwakeRun()
	{
		base.AwakeRun();
		if (SingletonPhotonMonoBehaviour<BattleMapScene>.hasInstance) {
			SingletonPhotonMonoBehaviour<BattleMapScene>.instance.enemySymbolList.Add (this);
		}
		
		// コールバック
		this._CallBackIn = OnEncounterIn;
		// シンボルヒットボックスリスト取得
		this._EnemySymbolHitBoxList.Clear ();
		for (int i = 0; i < this.transform.childCount; i++) {
			EnemySymbolHitBox sEnemySymbolHitBox = this.transform.GetChild (i).GetComponent<EnemySymbolHitBox> ();
			if (sEnemySymbolHitBox != null) {
				this._EnemySymbolHitBoxList.Add (sEnemySymbolHitBox);
			}
		}
		// シンボルパーツ取得
		GameObject sGoSymbolPartsOrigin = Resources.Load ("LocalData/BattleMapScene/symbol_parts") as GameObject;
		this._GoSymbolParts = GameObject.Instantiate (sGoSymbolPartsOrigin) as GameObject;
		this._GoSymbolParts.transform.parent = this.transform;
		this._GoSymbolParts.transform.localPosition = Vector3.zero;
		this._GoSymbolParts.transform.localScale = Vector3.one;
		for (int i = 0; i < this._GoSymbolParts.transform.childCount; i++) {
			this._GoSymbolParts.transform.GetChild (i).gameObject.SetActive (false);
		}
		this._TxtOk = this._GoSymbolParts.transform.Find ("txt_ok").gameObject;
		this._TxtFull = this._GoSymbolParts.transform.Find ("txt_full").gameObject;
		this._IconRare = this._GoSymbolParts.transform.Find ("Map_Signal_Rare").gameObject;
		this._IconHelp = this._GoSymbolParts.transform.Find ("Map_Signal_Help").gameObject;
		this._FxSmoke = this._GoSymbolParts.transform.Find ("fx").gameObject;
		// バリア取得
		Transform sBarrier = this.transform.Find ("Barrier_Poly_Angle_root");
		if (sBarrier == null) {
			sBarrier = this.transform.Find ("Barrier_Poly_Plane_root");
		}
		if (sBarrier != null)
			this._Barrier = sBarrier.gameObject;

		// ターゲットシンボルか
		if (this._SymbolId == DatabaseHelper.GetQuest (UserDataManager._QuestId).target_symbol_id) {
			this._IsTarget = true;
		}

		var shadow = transform.FindChild("shadow");
		if(shadow)
		{
			ZFix sZFix = shadow.gameObject.AddComponent<ZFix>();
			sZFix._ZFix = 0.5f;
		}
		
		if (this._IsTarget) {
			this._GoTargetIcon = GameObject.Instantiate (SingletonPhotonMonoBehaviour<BattleMapScene>.instance._TargetIcon) as GameObject;
			this._LinkUIToWorld = this._GoTargetIcon.GetComponent<LinkUIToWorld> ();
			this._LinkUIToWorld._TraLinkWorldTarget = transform;
		}
		this.scenarioFlag = false;
		this.ScenarioFlagJudge ();
	}


	protected override void StartRun()
	{
		base.StartRun();

		this._IconRare.SetActive (false);
		this._IconHelp.SetActive (false);

		// シンボルビジュアル取得
		MQuestMapSymbol sQuestMapSymbol = DatabaseHelper.GetQuestMapSymbol (this._SymbolId);
		string sSymbolResourceKey;
		if (sQuestMapSymbol != null) {
			// シンボル名
			sSymbolResourceKey = sQuestMapSymbol.symbol_image;
		} else {
			sSymbolResourceKey = "jellyfish_symbol";
		}
		string sSymbolCategoryKey = BattleModel.GetEnemyResourceCategory (sSymbolResourceKey.Replace("_symbol", string.Empty));
		GameObject sGoWorldSymbol = SingletonMonoBehaviour<ResourceManager>.instance.getResource (sSymbolCategoryKey, sSymbolResourceKey) as GameObject;
		this._goSymbol = GameObject.Instantiate (sGoWorldSymbol) as GameObject;
		this._goSymbol.transform.parent = transform;
		this._goSymbol.transform.localPosition = Vector3.zero;

        this._SkeletonAnimation = this.GetComponentInChildren<SkeletonAnimation>();
		if (this._SkeletonAnimation == false) {
			this._GoBossSymbol = this._goSymbol;
			this._BossSprites = this._GoBossSymbol.GetComponentsInChildren<SpriteRenderer>(true);
			this._BossAnimator = this._GoBossSymbol.GetComponentInChildren<Animator>();
		} else {
			var sSlotColorController = this._SkeletonAnimation.gameObject.AddComponent<SlotColorController> ();
			sSlotColorController._Update = true;
		}

		if (this._SymbolDirReverse == true) {
			this._goSymbol.transform.SetLocalEulerAnglesY (180f);
		} else {
			this._goSymbol.transform.SetLocalEulerAnglesY (0f);
		}
	}
	
	protected override void OnEnableRun()
	{
		base.OnEnableRun();
		
		if (this._GoTargetIcon) {
			this._GoTargetIcon.SetActive (true);
		}
		this._GoSymbolParts.SetActive (true);
		
	}
	
	protected override void OnDisableRun()
	{
		base.OnDisableRun();

		if (this._AppearObj) {
			GameObjectPool sGOP = GameObjectPool.GetPool ("appearance_effect");
			if (sGOP) {
				sGOP.ReleaseInstance (this._AppearObj, true, false);
			}
		}

		if (this._GoTargetIcon) {
			this._GoTargetIcon.SetActive (false);
		}
		this._GoSymbolParts.SetActive (false);
	}

	protected override void OnDestroyRun()
	{
		base.OnDestroyRun ();
		_SkeletonAnimation = null;
		_GoBossSymbol = null;
		_goSymbol = null;
	}

	/*
	 * World_Symbol存在チェック
	 * */
	private void SelfCheck()
	{
		bool sIsExists = false;
		for (int i = 0; i < SingletonPhotonMonoBehaviour<BattleMapScene>.instance._BattleRoomInfoList.Count; i++) {
			if (SingletonPhotonMonoBehaviour<BattleMapScene>.instance._BattleRoomInfoList [i]._SymbolId == this._SymbolId) {
				string str = string.Empty;
				str += "SymbolId:" + this._SymbolId.ToString () + " ";
				str += "PlayerCount:" + SingletonPhotonMonoBehaviour<BattleMapScene>.instance._BattleRoomInfoList [i]._PlayerCount.ToString () + " ";
				str += "_IsRepopNow:" + _IsRepopNow.ToString () + " ";
				str += "WinTime:" + SingletonPhotonMonoBehaviour<BattleMapScene>.instance._BattleRoomInfoList [i]._BattleWinTime.ToString () + " ";
				str += "RepopTime:" + SingletonPhotonMonoBehaviour<BattleMapScene>.instance._BattleRoomInfoList [i]._RepopTime.ToString () + " ";
				sIsExists = true;
			}
		}

		Invoke ("SelfCheck", 5f);

	}

	public void UpdateBattleRoomInfo( )
	{
		List<BattleRoomInfo> sBattleRoomInfoList = SingletonPhotonMonoBehaviour<BattleMapScene>.instance._BattleRoomInfoList;

		this._BattleRoomInfoListRareHelp.Clear( );
		this._BattleRoomInfoListHelp.Clear( );
		this._BattleRoomInfoListRare.Clear( );
		this._BattleRoomInfoListNone.Clear( );

		for (int i = 0; i < sBattleRoomInfoList.Count; i++) {
			if (sBattleRoomInfoList[i]._SymbolId == this._SymbolId) {
				if (this._RepopType == RepopType.local_controled && sBattleRoomInfoList[i]._PlayerCount == 0) {
					continue;
				}
				if (this._RepopType == RepopType.foton_controled && sBattleRoomInfoList[i]._PlayerCount == 0) {
					this._HideF = true;
				}
				if (sBattleRoomInfoList [i]._HelpRequest == 1) {
					if (sBattleRoomInfoList [i]._RareEncounter == 1) {
						this._BattleRoomInfoListRareHelp.Add (sBattleRoomInfoList [i]);
					} else {
						this._BattleRoomInfoListHelp.Add (sBattleRoomInfoList [i]);
					}
				} else {
					if (sBattleRoomInfoList [i]._RareEncounter == 1) {
						this._BattleRoomInfoListRare.Add (sBattleRoomInfoList [i]);
					} else {
						this._BattleRoomInfoListNone.Add (sBattleRoomInfoList [i]);
					}
				}
			}
		}
		
		this._BattleRoomInfoDest = this.GetDestRoom( );
	}

	// 目的の部屋を取得
	private BattleRoomInfo GetDestRoomSub( List<BattleRoomInfo> aBattleRoomInfoList )
	{
		// プレイヤー人数で昇順ソート
		if( 2 <= aBattleRoomInfoList.Count )
		{
			aBattleRoomInfoList.Sort((a, b) => a._PlayerCount - b._PlayerCount);
		}
		if (0 != aBattleRoomInfoList.Count) {
			// ローカルボスか
			if (this._RepopType == RepopType.local_controled) {
				if (0 != aBattleRoomInfoList [0]._PlayerCount && 4 != aBattleRoomInfoList [0]._PlayerCount) {
					return aBattleRoomInfoList [0];
				}
			} else {
				// 生成時間で降順ソート
				if( 2 <= aBattleRoomInfoList.Count )
				{
					aBattleRoomInfoList.Sort((a, b) => b._RoomCreateTime.CompareTo(a._RoomCreateTime));
				}
				if (0 != aBattleRoomInfoList [0]._PlayerCount) {
					return aBattleRoomInfoList [0];
				}
			}
		}

		return null;
	}

	// 目的の部屋を取得
	private BattleRoomInfo GetDestRoom( )
	{
		BattleRoomInfo sBattleRoomInfoDest = null;

		// レア訪問型成り代わり探索
		sBattleRoomInfoDest = GetDestRoomSub( this._BattleRoomInfoListRareHelp );
		if( null != sBattleRoomInfoDest )
		{
			return sBattleRoomInfoDest;
		}

		// 訪問型成り代わり探索
		sBattleRoomInfoDest = GetDestRoomSub( this._BattleRoomInfoListHelp );
		if( null != sBattleRoomInfoDest )
		{
			return sBattleRoomInfoDest;
		}

		// レア茂み型成り代わり探索
		sBattleRoomInfoDest = GetDestRoomSub( this._BattleRoomInfoListRare );
		if( null != sBattleRoomInfoDest )
		{
			return sBattleRoomInfoDest;
		}

		// 茂み型成り代わり探索
		sBattleRoomInfoDest = GetDestRoomSub( this._BattleRoomInfoListNone );
		if( null != sBattleRoomInfoDest )
		{
			return sBattleRoomInfoDest;
		}

		return null;
	}

	/*
	 * 拡張エディタ用
	 * */
	
	protected override void OnValidateEdit() {
		
		this._EnemySymbolHitBoxList.Clear ();
		for (int i = 0; i < this.transform.childCount; i++) {
			EnemySymbolHitBox sEnemySymbolHitBox = this.transform.GetChild (i).GetComponent<EnemySymbolHitBox> ();
			if (sEnemySymbolHitBox != null) {
				this._EnemySymbolHitBoxList.Add (sEnemySymbolHitBox);
			}
		}
		
		this.name = "symbol_" + this._SymbolId.ToString();

	}


	private void PhotonHide( string aStrWinTime )
	{
		if (DateTime.TryParse (aStrWinTime, out _HideTime)) {
			_HideTime = DateTime.Parse(aStrWinTime);
		}
	}

	protected override void UpdateRun()
	{
		base.UpdateRun();
		
		this._HitCheck = false;
		this._HideF = false;

		if (SceneManager._isBattleMapScene && SingletonPhotonMonoBehaviour<BattleMapScene>.instance._waitHideSymbolFx) {
			return;
		}

		if( null == PlayerCharacter.LocalPlayer )
		{
			return;
		}

		if (PlayerCharacter.LocalPlayer.playerSkeletonAtlasChanger != null && PlayerCharacter.LocalPlayer.playerSkeletonAtlasChanger.isLoading) {
			return;
		}

		if( PlayerCharacter.LocalPlayer.dontMove )
		{
			return;
		}

		if( false == BattleMapScene.IsEnableSymbol )
		{
			this.gameObject.SetActive (false);
			return;
		}

		if (SceneManager._isBattleMapScene && SingletonPhotonMonoBehaviour<BattleMapScene>.instance.questEndFlag) {
			return;
		}
		
		if (_SymbolId == 99005 && PlayerPrefs.GetString("JOIN_BATTLE_SYMBOL_IDS", string.Empty).Contains("99005")) {
			_HideF = true;
		}

		// Repop, Reaper判定
		for( int i = 0; i < SingletonPhotonMonoBehaviour<BattleMapScene>.instance._BattleRoomInfoList.Count; i++ )
		{
			if( SingletonPhotonMonoBehaviour<BattleMapScene>.instance._BattleRoomInfoList[i]._SymbolId == this._SymbolId )
			{
				if (this._RepopType == RepopType.foton_controled) {
					// リポップ
					if (0 != SingletonPhotonMonoBehaviour<BattleMapScene> .instance._BattleRoomInfoList [i]._BattleWinTime) {
						long sWinTime = SingletonPhotonMonoBehaviour<BattleMapScene>.instance._BattleRoomInfoList [i]._BattleWinTime + SingletonPhotonMonoBehaviour<BattleMapScene>.instance._BattleRoomInfoList [i]._RepopTime;
						if (sWinTime > ApiServerTime.Time) {

							this._IsRepopNow = true;
							this._HideF = true;

						} else {

							this._IsRepopNow = false;
						}
					}
				}

				// リーパー 操作類はリーパー対象外
				long sNowTime = ApiServerTime.Time;
				if (this._RepopType == RepopType.foton_controled && 0 != SingletonPhotonMonoBehaviour<BattleMapScene> .instance._BattleRoomInfoList [i]._RoomCreateTime
					&& SingletonPhotonMonoBehaviour<BattleMapScene>.instance._BattleRoomInfoList [i]._CloseTime <= sNowTime
					&& SingletonPhotonMonoBehaviour<BattleMapScene>.instance._BattleRoomInfoList [i]._BattleWinTime == 0
				) {
					this._HideF = true;
				}
			}
		}
		
		if (this._HideF == false) {
			this._isHidedSymbol = false;
		}

		// Draw
		if (this._HideF == false) {

			// 周辺アイコン表示
			if (null != this._BattleRoomInfoDest) {
				if (false == this._FxSmoke.activeSelf) {
					this._FxSmoke.SetActive (true);
				}
				if (0 != this._BattleRoomInfoDest._RareEncounter && false == this._IconRare.activeSelf) {
					this._IconRare.SetActive (true);
				}
				if (0 != this._BattleRoomInfoDest._HelpRequest && false == this._IconHelp.activeSelf) {
					this._IconHelp.SetActive (true);
				}
			} else {
				if (true == this._FxSmoke.activeSelf) {
					this._FxSmoke.SetActive (false);
				}
				if (true == this._IconRare.activeSelf) {
					this._IconRare.SetActive (false);
				}
				if (true == this._IconHelp.activeSelf) {
					this._IconHelp.SetActive (false);
				}
			}

			// 参加可不可表示
			if (this._FxSmoke.activeSelf) {
				if (4 == this._BattleRoomInfoDest._PlayerCount) {
					if (!this._TxtFull.activeSelf) {
						this._TxtFull.SetActive (true);
					}
					if (this._TxtOk.activeSelf) {
						this._TxtOk.SetActive (false);
					}
				} else {
					if (this._TxtFull.activeSelf) {
						this._TxtFull.SetActive (false);
					}
					if (!this._TxtOk.activeSelf) {
						this._TxtOk.SetActive (true);
					}
				}
			} else {
				if (this._TxtFull.activeSelf) {
					this._TxtFull.SetActive (false);
				}
				if (this._TxtOk.activeSelf) {
					this._TxtOk.SetActive (false);
				}
			}

			// 衝突判定
			if (this._EnemySymbolHitBoxList.Count == 1) {
				this._HitCheck = true;
			} else {
				for (int i = 0; i < this._EnemySymbolHitBoxList.Count; i++) {
					if (this._EnemySymbolHitBoxList [i].HitCheck (PlayerCharacter.LocalPlayer.transform.position)) {
						this._HitCheck = true;
						break;
					}
				}
			}

			// バリア
			if (this._Barrier != null) {
				if (!this._Barrier.activeSelf) {
					this._Barrier.SetActive (true);
				}
			}

			// 生成時取得

			bool sIsGenerated = false;
			if (this._SkeletonAnimation) {
				if (this._SkeletonAnimation.gameObject.activeSelf == false) {
					sIsGenerated = true;
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE (4, 23);
					this._SkeletonAnimation.gameObject.SetActive (true);
				}
			} else if (this._GoBossSymbol != null) {
				if (this._GoBossSymbol.gameObject.activeSelf == false) {
					sIsGenerated = true;
					this._GoBossSymbol.gameObject.SetActive (true);
				}
			}

			if (sIsGenerated) {
				
				GameObjectPool sGOP = GameObjectPool.GetPool ("appearance_effect");
				this._AppearObj = sGOP.GetInstance (this.transform.position);
				Animator sAnimator = this._AppearObj.GetComponent<Animator> ();
				if (sAnimator != null && !sAnimator.enabled) {
					Debug.LogError ("エフェクトのアニメーターが動いていませんでした");
					sAnimator.enabled = true;
				} else if (sAnimator == null) {
					Debug.LogError ("アニメーターが存在していません");
				} else {
					AnimatorStateInfo sInfo = sAnimator.GetCurrentAnimatorStateInfo (0);
					var sNormalizedTime = sInfo.normalizedTime;
					if (sNormalizedTime >= 0.5f) {
						sAnimator.enabled = false;
						sAnimator.enabled = true;
					}
				}
				this._GoSymbolParts.gameObject.SetActive (true);
				if (this._GoTargetIcon != null) {
					this._GoTargetIcon.gameObject.SetActive (true);
				}
			}
		} else // _HideF == true
		{
			// 消し終わったら
			if( this._isHidedSymbol )
			{
				return;
			}

			if( this._AppearObj )
			{
				GameObjectPool sGOP = GameObjectPool.GetPool ("appearance_effect");
				sGOP.ReleaseInstance (this._AppearObj, true, false);
			}

			GameObject sGO;
			GameObjectPool sGOPVanish = GameObjectPool.GetPool ("vanish_effect");
			sGO = sGOPVanish.GetInstance (this.transform.position);
			
			LeanTween.delayedCall (1.0f, () => {
				sGOPVanish.ReleaseInstance(sGO, true, false);
			});

            if (this._SkeletonAnimation)
            {
				this._SkeletonAnimation.gameObject.SetActive(false);
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE (4, 23);
            }
			else 
			{
				this._GoBossSymbol.gameObject.SetActive(false);
			}

			if (this._FxSmoke.activeSelf) {
				this._FxSmoke.SetActive (false);
			}

			if (this._IconRare.activeSelf) {
				this._IconRare.SetActive (false);
			}
			if (this._IconHelp.activeSelf) {
				this._IconHelp.SetActive (false);
			}

			if (this._Barrier != null) {
				if (this._Barrier.activeSelf) {
					this._Barrier.SetActive (false);
				}
			}

			this._GoSymbolParts.gameObject.SetActive (false);
			if (this._GoTargetIcon != null) {
				this._GoTargetIcon.gameObject.SetActive (false);
			}
				
			this._isHidedSymbol = true;
		}

		if (this._HitCheck == false) {
			return;
		}

		// シナリオ判定
		if( ScenarioSceneManager.isRunning )
		{
			return;
		}

		// エンカウント判定
		float sSqrMagnitude = Vector2.Distance( PlayerCharacter.LocalPlayer.transform.position, this.transform.position );

		// シナリオ判定
		if (sSqrMagnitude < this._ScenarioRadius && this.scenarioFlag == false) {
			if (this.OnHitScenario()) {
				return;
			}
		}
		else if( sSqrMagnitude < this._Radius )
		{
			if( null != this._CallBackIn )
			{
				this._CallBackIn();
				this._CallBackIn = null;
				this._CallBackOut = OnEncounterOut;
			}
		}
		else if( this._Radius < sSqrMagnitude )
		{
			if( null != this._CallBackOut )
			{
				this._CallBackOut();
				this._CallBackOut = null;
				this._CallBackIn = OnEncounterIn;
			}
		}
	}

    private void OnEncounterIn()
    {
        PlayerCharacter.LocalPlayer.dontMove = true;
        
        if (SceneManager.IsEventEnd(null)) {
            return;
        }
        
		// 最後に接触したシンボル
		EnemySymbol._LastHitSymbol = this;
        
        // 満室
		if ( this._RepopType == RepopType.foton_controled 
			&& null != this._BattleRoomInfoDest 
			&& 4 == this._BattleRoomInfoDest._PlayerCount) {
            PlayerCharacter.LocalPlayer.dontMove = false;
            return;
        }

        // 情報を集めてカゲロウ
        if (UserDataManager._AreaId == 99) {
            OnHit();
            return;
        }

        if (false == this._IsSendJoinOrder){
            this._IsSendJoinOrder = true;
            
            if (this._RepopType == RepopType.local_controled) {
                UserDataManager.instance._LastEnteredSymbolLocal = true;
                BattleMapScene.RequestJoinOrder(this._SymbolId, true);
            } else {
                UserDataManager.instance._LastEnteredSymbolLocal = false;
                BattleMapScene.RequestJoinOrder(this._SymbolId, false);
            }
		}
    }

	private void OnEncounterOut()
	{
		this._IsSendJoinOrder = false;
	}
	
	public static void CallBattle()
	{
		if ( null != EnemySymbol._LastHitSymbol )
		{
			EnemySymbol._LastHitSymbol.OnHit ();
		}
	}

	public void ScenarioFlagJudge()
	{
		foreach (var symbolId in UserDataManager._LookedSymbolIdList) {
			if (symbolId == this._SymbolId) {
				this.scenarioFlag = true;
			}
		}
	}

	private void OnTimeOutMoveBattle()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE (1, 4);
		DialogManager.OpenDialogOneButton ("バトルエラー",
		                                   "バトルに参加できませんでした。\n通信状態の良い環境で再度お試し下さい。",
		                                   "マップへ戻る",
		                                   () => {
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE (1, 1);
			SceneManager.LoadBattleMapScene ();
		},
		                                   () => {
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE (1, 1);
			SceneManager.LoadBattleMapScene ();
		});
	}

	private void LoadBattle()
	{
		DialogManager.Close ();
		if (this._BattleRoomInfoDest == null) {
			SceneManager.LoadBattleScene ("b_0_" + this._SymbolId);
		} else {
			SceneManager.LoadBattleScene ("b_" + this._BattleRoomInfoDest._RoomId + "_" + this._SymbolId);
		}
		if (DefConst.usingJoystick) {
			SingletonMonoBehaviour<Pointer>.instance.enabled = true;
		} else {
			SingletonMonoBehaviour<TouchPointer>.instance.enabled = true;
		}
		SingletonMonoBehaviour<VirtualPad>.instance.SetPadActive (false);
		
		EnemySymbol.gEntered = true;
		// エンターしたシンボル
		UserDataManager.instance._LastEnteredSymbolId = this._SymbolId;
		SingletonMonoBehaviour<JoinBattleList>.instance.AddId (this._SymbolId);
		// 出現マスの計算
		if (this._EnemySymbolHitBoxList.Count == 1) {
			EnemySymbol.gExitWinPos = this._EnemySymbolHitBoxList [0].transform.position;
			EnemySymbol.gExitLoosePos = this._EnemySymbolHitBoxList [0].transform.position;
		} else {
			for (int i = 0; i < this._EnemySymbolHitBoxList.Count; i++) {
				if (this._EnemySymbolHitBoxList [i].HitCheck (PlayerCharacter.LocalPlayer.transform.position)) {
					if (i % 2 == 0) {
						EnemySymbol.gExitWinPos = this._EnemySymbolHitBoxList [i + 1].transform.position;
						EnemySymbol.gExitLoosePos = this._EnemySymbolHitBoxList [i].transform.position;
					} else {
						EnemySymbol.gExitWinPos = this._EnemySymbolHitBoxList [i - 1].transform.position;
						EnemySymbol.gExitLoosePos = this._EnemySymbolHitBoxList [i].transform.position;
					}
					break;
				}
			}
		}

		Invoke ("OnTimeOutMoveBattle", 15f);

	}
	
	private void OnHit()
	{
		if (_Hit) {
			return;
		}
		
		_Hit = true;
		SingletonPhotonMonoBehaviour<BattleMapScene>.instance.enemySymbol = this;
		
		var questType = SingletonPhotonMonoBehaviour<BattleMapScene>.instance.GetQuestType();
		if (questType == (int)QuestType.mission) {
			FreeQuestManager.instance.StopTimer();
		}
		
		PlayerCharacter.LocalPlayer.dontMove = true;
		
		this.WaitThenCallbackRoutine(() => {
			return PlayerCharacter.LocalPlayer != null && PlayerCharacter.LocalPlayer.dontMove == false;
		}, () => {
			PlayerCharacter.LocalPlayer.dontMove = true;
		});
		
		if (UserDataManagerBase.t_user.dia_all > 0 || UserDataManagerBase.t_user.isTutorialUser || Bot.isEnable) {
			InstantiateEncountFx();
		} else {
			
			SingletonMonoBehaviour<VirtualPad>.instance.SetPadActive (false);
			DialogManager.OpenNoCoreStoneBattleAlart(() => {
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
				DialogManager.Close("dialog_body_NoCoreStoneBattleAlart", false);
				SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackButtonDelegate(null);
				InstantiateEncountFx();
			}, () => {
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
				DialogManager.Close("dialog_body_NoCoreStoneBattleAlart", false);
				SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackButtonDelegate(null);
				SingletonMonoBehaviour<ItemShop>.instance.OpenShop();
				SingletonMonoBehaviour<ItemShop>.instance.OnClose -= InstantiateEncountFx;
				SingletonMonoBehaviour<ItemShop>.instance.OnClose += InstantiateEncountFx;
			});
			
		}
		
	}
	
	/// <summary>
	/// 接触タイミングから徐々にシンボルを消します
	/// </summary>
	/// <param name="callback">消し終わった後の処理</param>
	public IEnumerator HideSymbol(Action callback = null)
	{
		var sound = SingletonMonoBehaviour<SoundManager>.instance;
		if (sound != null) {
			sound.PlaySE (4, 23);
		}

		var fadeTime = 0.5f;

		if (this._SkeletonAnimation != null) {
			this._SkeletonAnimation.loop = false;
			this._SkeletonAnimation.AnimationName = "dmg_s";
			var dmgS = this._SkeletonAnimation.skeletonDataAsset.GetSkeletonData(false).FindAnimation("dmg_s");
			if (dmgS != null) {
				var endTime = dmgS.duration;
				yield return new WaitForSeconds(endTime - fadeTime);
			}
		}

		ParticleSystem[] psArr = this.gameObject.GetComponentsInChildren<ParticleSystem>(true);
		
		//炎出現
		var pool = GameObjectPool.GetPool("vanish_effect");
		var go = pool.GetInstance(transform.position);
		// 突っ込んでいた時があるので、念のため
		var zFix = go.GetComponent<ZFix>();
		if (zFix != null) {
			zFix._TraBase = transform;
		}

		var alphaValue = 1.0f;
		var alpha = alphaValue / (fadeTime * 10f);
		var waitTime = 0.1f;

		// ビジュアル非表示
		if (this._SkeletonAnimation != null) {
			LeanTween.alpha(this.GetComponentInChildren<SpriteRenderer> ().gameObject, 0f, fadeTime);
			var alphaControl = this._SkeletonAnimation.GetComponent<SlotColorController>();
			while (alphaValue > 0) {
				alphaValue -= alpha;
				if (alphaValue >= 0) {
					alphaControl.SetAlphaAll(alphaValue);
				}
				yield return new WaitForSeconds(waitTime);
			}
		} else {
			this._BossAnimator.enabled = false;
			var sprites = this._BossSprites;
			foreach (var sprite in sprites) {
				LeanTween.alpha(sprite.gameObject, 0.0f, 1f);
			}
		}

		if (this._GoTargetIcon != null) {
			this._GoTargetIcon.SetActive (false);
		}

		yield return new WaitForSeconds(1f - fadeTime);
		if (psArr != null && psArr.Length > 0) {
			foreach (var ps in psArr) {
				ps.Stop ();
			}
		}
		
		pool.ReleaseInstance(go, true, false);
		
		if (callback != null) {
			callback();
		}
	}
	
	private void InstantiateEncountFx()
	{
		SingletonPhotonMonoBehaviour<BattleMapScene>.instance.onAnyHit = true;
		
		var bossEye = this.GetComponentInChildren<BossEyeSymbol>();
		if (bossEye)
		{
			//bossEyeはこちら
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 13);
			bossEye.PlayEncountAnimation();
		}
		else
		{
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 13);
			var encountFx = GameObject.Instantiate(SingletonPhotonMonoBehaviour<BattleMapScene>.instance._EncountFx) as GameObject;
			encountFx.transform.position = this.transform.position;
		}
		
		/*
		 * 一回目の時の遅延はwait_oneに掛かる遅延 
		 * 二回目以降はNow_Loading(サーバから待ち)の時間 適当に3秒
		 * */
		if (UserDataManager._BattleJoinRetryCount == 0) {
			StartCoroutine (WaitSec (1.0f, LoadBattle));
		} else {
			StartCoroutine (WaitSec (3.0f, LoadBattle));
		}
		
	}

	private bool OnHitScenario()
	{
		UserDataManager._LookedSymbolIdList.Add (_SymbolId);
		this.ScenarioFlagJudge ();

		return SingletonPhotonMonoBehaviour<BattleMapScene>.instance.SymbolEncountScenario( this._SymbolId );
	}
	
	private IEnumerator WaitSec(float seconds, Action action = null)
	{
		yield return new WaitForSeconds(seconds);
		
		if (action != null) {
			action();
		}
		
		yield return 0;
	}
	
}
