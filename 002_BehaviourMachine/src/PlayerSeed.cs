/*
 * Stands in for a networked player: it spawns the PlayerCharacter from a pool, binds it to this
 * PhotonView and NetworkCharacter, and releases it again. Loads are queued in a static list that
 * one coroutine on SceneManager drains, one seed every 0.5 s. StartRun loads at once for the local
 * player, scenario dummies and battle scenes, while other seeds wait for position init and camera
 * visibility. In town and battle map scenes UpdateRun reloads visible seeds and unloads hidden
 * ones, and LateUpdateRun clamps the seed to the player's movable rect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerSeed : DefaultManagedExecInEdit
{
	/// <summary>
	/// Seeds waiting to spawn, processed from index 0; UpdateRun checks this list so a seed is not
	/// queued twice.
	/// </summary>
	private static List<PlayerSeed>		_loadingList		= new List<PlayerSeed>();
	/// <summary>
	/// Handle of the single draining coroutine; null means none is running, so the next
	/// StartLoadPlayerPrefab starts one.
	/// </summary>
	private static Coroutine			_loadPrefabRoutine	= null;
	private static WaitForSeconds		waitForSeconds		= new WaitForSeconds( 0.5f );	// 読み込む間隔

	/// <summary>
	/// In town and battle map scenes, UpdateRun's load/unload pass runs only while this is false.
	/// </summary>
	public static bool isPlayerRunning = false;
	public static List<PlayerSeed> _SeedList = new List<PlayerSeed>();
	public PhotonView		_PhotonView; 
	public NetworkCharacter _NetworkCharacter;
	private PlayerCharacter player;
	public PlayerCharacter _Player { get { return player; } set { player = value; } }
	public GameObject		_shadow;
	public bool				_PositionSet		= false;
	public int				_PlayerNumber		= -1;			// remote playerの識別番号
	public bool				_loadingPlayerObj	= false;
	private bool?			_isMan				= null;
	/// <summary>
	/// Set only while InitPlayerRoutine waits for init data, so UnsetPlayerObj can stop it;
	/// UpdateRun won't unload while it is set.
	/// </summary>
	private Coroutine		_waitPlayerInitRoutine	= null;
	/// <summary>
	/// Seconds since the PlayerCharacter was obtained; UnsetPlayerObj resets it.
	/// </summary>
	private float			timeSinceGotPlayerObject	= 0.0f;

	private SceneManager	_SceneManager;
	
	public parts_name_label	_PartsNameLabel;
	public bool			_isScenarioDummy = false;

	public bool? isMan {
		get {
			// Gender is read once from the init data's "gender" entry ("1" gives true) and then
			// cached; before init data arrives it returns null without caching, so later reads
			// retry.
			if(_isMan == null) {
				if(_NetworkCharacter._InitData == null) {
					return null;
				}
				_isMan	= new bool?(CollectionUtils.GetString(_NetworkCharacter._InitData, "gender").Equals("1"));
			}
			return _isMan;
		}
	}


	private string _PlayerName = string.Empty;
	public string playerName {
		get {
			return _PlayerName;
		}
		set {
			_PlayerName = value;
			
			// The first name set creates the label through NameLabelManager; later sets only
			// change its text.
			if(_PartsNameLabel == null)
				_PartsNameLabel = NameLabelManager.instance.SetName(this);
			else
				_PartsNameLabel.SetName(_PlayerName);
		}
	}

	bool IsInVisibleList = false;

	/// <summary>
	/// The loader runs on the SceneManager captured in AwakeRun, so this must not be called before
	/// Awake.
	/// </summary>
	public void StartLoadPlayerPrefab()
	{
		_loadingList.Add(this);
		_loadingPlayerObj = true;
		if(_loadPrefabRoutine == null)
			_loadPrefabRoutine = _SceneManager.StartCoroutine(LoadPlayerPrefab());
	}

	// ゆっくりめに、Player Prefabを読み込む
	static IEnumerator LoadPlayerPrefab()
	{
		// Each pass handles only the head entry and then waits 0.5 s; a valid seed is removed from
		// the queue before it loads.
		while(_loadingList.Count > 0) {
			PlayerSeed seed = _loadingList[0];
			if(seed != null) {
				if(seed._NetworkCharacter == null) {
					Debug.LogError("seed is broken........................");
				} else {
					_loadingList.Remove(seed);
                    seed.LoadPlayerPrefabFromPool();
				}
			} else {
				Debug.LogError("seed is broken........................");
			}
			yield return waitForSeconds;
		}
		// Cleared once the queue empties, so a later request starts a new loader.
		_loadPrefabRoutine = null;
	}

	void SetName()
	{
		if(_NetworkCharacter._InitData.ContainsKey("name")) {
			playerName	= (string)_NetworkCharacter._InitData["name"];
		}
	}

    public void LoadPlayerPrefabFromPool()
    {
		// Does nothing if a PlayerCharacter is already attached, so a repeat call doesn't spawn a
		// second object.
		if(_Player == null) {
            Coroutine routine = StartCoroutine(InitPlayerRoutine());
            // The routine only yields while init data is missing; if it already finished, keep the handle cleared.
            if(_NetworkCharacter._InitData == null)
                _waitPlayerInitRoutine = routine;

        }
        return;
    }

    /// <summary>
    /// Wires the pooled PlayerCharacter to this seed before init data exists, then waits for that
    /// data to call OnInit; battle-scene setup differs for local and remote players.
    /// </summary>
    IEnumerator InitPlayerRoutine()
    {
		// Poolから生成する
		_Player	= PlayerObjectPool.instance.Spawn( gameObject ).GetComponent<PlayerCharacter>();

		_Player.seed	= this;
		_Player.photonView	= _PhotonView;
		_Player.networkCharacter	= _NetworkCharacter;
		
		if(_PhotonView.isMine) {
			if(SceneManager._isBattleScene) {
				_Player.dontMove	= false;
			}
		}

		if(!_PhotonView.isMine) {
			if(SceneManager._isBattleScene) {
				// A remote player's wave hit box copies the local player's rect once the local
				// player exists.
				this.WaitThenCallbackRoutine(() => PlayerCharacter.LocalPlayer != null, () => { _Player._WaveHitBox._Rect = PlayerCharacter.LocalPlayer._WaveHitBox._Rect; });
			}
		}
		
		// ネットワークキャラクターを紐付ける
		_NetworkCharacter.ApplyCharacter( _Player );

        // ネットワークキャラクタリストに追加
        BattleCharacterList.instance.Add( this );

        // Yields every frame until init data arrives; while it waits, the routine handle stays set
        // for UnsetPlayerObj.
        while(_NetworkCharacter._InitData == null)
        {
            yield return null;
        }

		// プレイヤーの名前をパーツに表示するためプレイヤーの初期化処理が呼ばれている(_Intruded==trueの)この位置でパーツに表示する
        _Player.OnInit( _NetworkCharacter._InitData );
		// my character location is done by OnIntruded.
		if(!_PhotonView.isMine) {
			if(SceneManager._isBattleScene) {
				SetName();
				this.WaitThenCallbackRoutine(() => _NetworkCharacter.posInit && player._Intruded, () => { _PartsNameLabel.gameObject.SetActive(true); });
			}
		}
	
        _waitPlayerInitRoutine = null;

		// 初期加算ヘイト
		if(PhotonNetwork.isMasterClient && SceneManager._isBattleScene) {
			List<BossCharacter> bossenemies = EnemyManager.instance != null ? EnemyManager.instance._bossenemies : null;
			if(bossenemies != null && bossenemies.Count > 0) {
				foreach(BossCharacter bossenemy in bossenemies) {
					// On the master client each boss gains hate toward this player: 1 when _UserId
					// equals PhotonNetwork.playerName as a number, otherwise 50. For example,
					// playerName "42" with _UserId 42 adds 1.
					bossenemy.AddHate( _Player, _Player._UserId != PhotonNetwork.playerName.ToInt() ? 50 : 1 );
				}
			}
		}
    }

	// Use this for initialization
	protected override void AwakeRun () 
	{
		_SeedList.Add(this);
		
		_SceneManager	= SceneManager.instance;
		transform.position	= Vector3.up * 1000;
	}
	
	protected override void	StartRun()
	{

		if(_PhotonView.isMine) {
			tag	= "Player";
		} else {
			tag	= "RemotePlayer";
		}

		if(SceneManager._isBattleScene) {
			if(_PartsNameLabel)
				_PartsNameLabel.gameObject.SetActive(false);
			
			if(_shadow)
				_shadow.GetComponent<Renderer>().enabled = false;
		}
		
		// プレイヤー本体の作成、と、結びつけ

		// カメラに映ってない時も読み込ませないと、
		// バトルの人数に応じて10人ぶんの敵が読み込まれて重い
		if(_PhotonView.isMine || _isScenarioDummy || SceneManager._isBattleScene) {
			IsInVisibleList = true;
			StartLoadPlayerPrefab();
		} else {
			_NetworkCharacter.PositionInitEvent += () => {
				_PositionSet	= true;
				gameObject.AddComponent<CheckInCamera>()._OnInCameraEvents += OnInCamera;
			};
		}
		
	}

	// Update is called once per frame
	protected override void	UpdateRun ()
	{
		if(_Player != null)
			timeSinceGotPlayerObject += Time.deltaTime;

		if(SceneManager._isTownScene || SceneManager._isBattleMapScene) {
			if(_PhotonView.isMine == false && !isPlayerRunning) {
				if(IsInVisibleList) {
					if(_Player == null && !_loadingList.Contains(this)) {
						StartLoadPlayerPrefab();
					}
				} else {
					// A hidden player is unloaded only when no init wait is pending and it has
					// been held over 3 s; one hidden 1 s after spawning is kept until the counter
					// passes 3.
					if(_Player != null && _waitPlayerInitRoutine == null && timeSinceGotPlayerObject > 3.0f)
						UnsetPlayerObj ();
				}
			}
		}
	}

	// Update is called once per frame
	protected override void	LateUpdateRun () 
	{
		// Z follows local y, so the transform's depth tracks its height.
		transform.SetLocalPositionZ(transform.localPosition.y);

		if(_Player != null) {
			// Clamps into movableRect unless movement is overridden or a scenario is running. X is
			// skipped under ignoreMovable, but y is always clamped; for example, x -7 with xMin -5
			// becomes -5.
			if(!_Player.isMoveOverwritted && !ScenarioSceneManager.isRunning) {
				Rect	moveRect	= _Player.movableRect;
				if(!_Player.ignoreMovable) {
					if(transform.position.x < moveRect.xMin) {
						transform.SetPositionX(moveRect.xMin);
					} else if(transform.position.x > moveRect.xMax) {
						transform.SetPositionX(moveRect.xMax);
					}
				}
				if(transform.position.y < moveRect.yMin) {
					transform.SetPositionY(moveRect.yMin);
				} else if(transform.position.y > moveRect.yMax) {
					transform.SetPositionY(moveRect.yMax);
				}
			}
			
			_Player._V3LastPos	= transform.position;
		}

		// SCENARIOは精神と時の部屋の中なので、Shadowは非表示中
		if(_shadow != null) {
	       	if(ScenarioSceneManager.isRunning && _shadow.activeSelf) {
				_shadow.SetActive(false);
	        }
	        else if(!ScenarioSceneManager.isRunning && !_shadow.activeSelf) {
				_shadow.SetActive(true);
			}
		}
	}

	
	protected override void	OnDisableRun()
	{
	}

	void OnInCamera()
	{
		// Camera visibility matters only outside battle and only for remote players; the name is
		// set once init data exists.
		if(SceneManager._isBattleScene) return;
		if(_PhotonView.isMine) return;

		VisiblePlayerList.AddPlayer(this);
		
		this.WaitThenCallbackRoutine(() => _NetworkCharacter._InitData != null, SetName);
	}

	public void OnInVisibleList()
	{
		IsInVisibleList = true;

		// Loads right away unless this is a town scene with isPlayerRunning set.
		if(!SceneManager._isTownScene || !isPlayerRunning) { //player main loop is not running (not in town scene e.g. zukan)
        	StartLoadPlayerPrefab();
		}
	}

	public void OnOutVisibleList()
	{
		IsInVisibleList = false;
		if(!SceneManager._isTownScene || !isPlayerRunning) { //player main loop is not running (not in town scene e.g. zukan)
			UnsetPlayerObj();
		}
	}

	/// <summary>
	/// Releases everything a load created, in order: drops any queued request, stops a pending init
	/// wait, clears the PlayerCharacter's references and unapplies the network character. It then
	/// resets the counters so a later load starts fresh.
	/// </summary>
	public void UnsetPlayerObj()
	{
		if(_loadingList.Contains(this))
			_loadingList.Remove(this);
		if(_waitPlayerInitRoutine != null)
		{
			StopCoroutine(_waitPlayerInitRoutine);
			_waitPlayerInitRoutine = null;
		}

		if(_Player != null) {
			_Player.CleanUpRefs();
			_Player = null;
		}
		
		if(_NetworkCharacter._character != null) {
			_NetworkCharacter.UnsetApplying();
		}

		_loadingPlayerObj = false;
		timeSinceGotPlayerObject = 0;
		_shadow = null;
	}

	protected override void OnDestroyRun()
	{
		UnsetPlayerObj();
		
		_SeedList.Remove(this);
		VisiblePlayerList.RemovePlayer(this);

		if(_PartsNameLabel != null) {
			_PartsNameLabel.Dispose();
			_PartsNameLabel	= null;
		}
		
		BattleCharacterList.Remove( this );
        
		
		// Destroying the local player's seed clears both static lists and the loader handle for
		// every seed.
		if(_PhotonView.isMine) {
			_SeedList.Clear();
			_loadingList.Clear();
			if(_loadPrefabRoutine != null) {
				StopCoroutine(_loadPrefabRoutine);
				_loadPrefabRoutine = null;
			}
		}
	}
}
