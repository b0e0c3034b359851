using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Runs the stages and waves of a battle from the battle-start reply: one EnemyStatus per enemy
/// (numbered from 1 in stage, wave and enemy order), the enemy pools, the stage's master row,
/// background, chests and grid, the kill and active counts, and the moves to the next wave or
/// stage. Only the master client makes and enables enemies; the others follow its events.
/// </summary>
public class StageManager : SingletonMonoBehaviour<StageManager>
{
	// 進行状態
	public ApiBattleStartResult _StartResult;
	public MQuestMapBattleStage _Stage;
	public Dictionary<int, EnemyStatus> EnemyStatuses = new Dictionary<int, EnemyStatus>();

	public int _CurrentStageCount;
	public int _CurrentWaveCount;
	public int _MaxStageCount;
	public int _CurrentStageId;
	public int _CurrentWaveMaxCount;
	public int LoadedStage = -1;

	public bool _IsAnalysis;
	public bool _IsStageLast;
	public bool _IsBattleLast;
	public bool _InitialWaitState;
	public bool _isLocalMode;
	public bool isNoTimeLimit;

	// 敵数
	public int _CurrentStageMaxEnemyCount;
	public int _CurrentStageKillCount;
	public int _TotalEnemyCount;
	public int _TotalKillCount;
	public int _ActiveEnemyCount;
	public int _NextPopCount;

	// プール
	public int _MaxPoolCount;
	public int _LoadedPoolCount;
	public bool _IsEndPool;

	/// <summary>
	/// Set when a count or state the master syncs to the others has changed.
	/// </summary>
	public bool _ChangeVolue;
	/// <summary>
	/// Set when a pooled enemy of the current wave has been put away since the wave loaded.
	/// </summary>
	public bool waveDead;

	/// <summary>
	/// Run once when the current stage is cleared and another stage follows; cleared before it
	/// runs, so the owner sets it again for the next stage.
	/// </summary>
	public Action OnCallNextStage;
	/// <summary>
	/// Run after a stage other than the first has loaded.
	/// </summary>
	public Action OnLoadStage;

	// 敵の待機グリッド
	public Vector3[,] stageMapGrid = new Vector3[1, 1];
	public Vector2 stageMapGridSize = new Vector2(2f, 1f);

	private MQuestMapBattle _Battle;
	private readonly Dictionary<int, string> _PrefabNames = new Dictionary<int, string>();
	private bool _EventHooked;
	private int _CheckedStageKill, _CheckedTotalKill, _CheckedActive;

	private void Start()
	{
		// BattleStage sets PhotonNetwork.OnEventCall in its Awake, so the stage manager joins it
		// afterwards to answer status requests and follow the master's status events.
		PhotonNetwork.OnEventCall += this.OnStageEvent;
		_EventHooked = true;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (_EventHooked)
		{
			PhotonNetwork.OnEventCall -= this.OnStageEvent;
			_EventHooked = false;
		}
	}

	private void Update()
	{
		if (!_IsAnalysis || EnemyStatuses.Count == 0)
		{
			return;
		}
		CalculationCount();
		// Compared with what this check last saw, since other calls recount in between.
		if (_CheckedStageKill != _CurrentStageKillCount || _CheckedTotalKill != _TotalKillCount || _CheckedActive != _ActiveEnemyCount)
		{
			_CheckedStageKill = _CurrentStageKillCount;
			_CheckedTotalKill = _TotalKillCount;
			_CheckedActive = _ActiveEnemyCount;
			if (PhotonNetwork.isMasterClient)
			{
				_ChangeVolue = true;
			}
			CheckStageWaveEvents();
		}
	}

	#region 解析と読み込み

	/// <summary>
	/// Takes the battle-start reply: numbers every enemy, makes its status, and on the master makes
	/// one pooled enemy per status. A client that is not the master asks the master for the
	/// statuses.
	/// </summary>
	public void Analysis(ApiBattleStartResult result)
	{
		_StartResult = result;
		_Battle = DatabaseHelper.GetMQuestMapBattleById(result.battle_id);
		isNoTimeLimit = result.time_limit <= 0;
		_InitialWaitState = true;

		EnemyStatuses.Clear();
		StageList[] stages = result.stage_list ?? new StageList[0];
		_MaxStageCount = stages.Length;
		int enemyNo = 0;
		for (int s = 0; s < stages.Length; s++)
		{
			Waves[] waves = stages[s].waves ?? new Waves[0];
			for (int w = 0; w < waves.Length; w++)
			{
				Enemies2[] enemies = waves[w].enemies ?? new Enemies2[0];
				for (int e = 0; e < enemies.Length; e++)
				{
					Enemies2 enemy = enemies[e];
					enemyNo++;
					enemy.enemy_no = enemyNo;
					if (enemy.vecPos == Vector3.zero)
					{
						enemy.vecPos = ParsePosition(enemy.position);
					}
					EnemyStatus status = new EnemyStatus();
					status.enemyNo = enemyNo;
					status.stage = s;
					status.wave = w;
					status.nextpop = waves[w].next_pops;
					status.enemyId = enemy.enemy_id;
					status.startPos = enemy.vecPos;
					EnemyStatuses[enemyNo] = status;
				}
			}
		}
		_TotalEnemyCount = EnemyStatuses.Count;

		SetSummonGroups();

		if (PhotonNetwork.isMasterClient)
		{
			if (PoolManager._Pool.Count == 0)
			{
				CreatePools();
			}
		}
		else
		{
			EnemyStatus.NeedEnemyStatus();
		}

		_IsAnalysis = true;
	}

	/// <summary>
	/// Makes the given stage current: its master row, recorded stage id, combo drop table, chests,
	/// background and enemy grid. Waves are added separately.
	/// </summary>
	public void LoadStage(int stage)
	{
		if (_StartResult == null || _StartResult.stage_list == null || stage < 0 || stage >= _StartResult.stage_list.Length)
		{
			Debug.LogError("StageManager.LoadStage: no stage " + stage);
			return;
		}
		StageList stageList = _StartResult.stage_list[stage];

		_CurrentStageCount = stage;
		_CurrentStageId = stageList.stage_id;
		_MaxStageCount = _StartResult.stage_list.Length;
		_IsBattleLast = stage >= _MaxStageCount - 1;
		_CurrentWaveMaxCount = stageList.waves != null ? stageList.waves.Length : 0;
		_Stage = _Battle != null ? BattleModel.GetMQuestMapBattleStage(_Battle.stage_pattern, stageList.stage_no) : null;

		if (!UserDataManager._LastStageId.Contains(_CurrentStageId))
		{
			UserDataManager._LastStageId.Add(_CurrentStageId);
		}

		BattleModel.LoadBattleDropLate(_StartResult.battle_id, stageList.stage_no);
		SetChests(stageList);
		SwitchBackground(stageList);
		BuildStageMapGrid();

		CalculationCount();
		bool firstLoad = LoadedStage < 0;
		LoadedStage = stage;
		_ChangeVolue = true;

		if (!firstLoad && OnLoadStage != null)
		{
			OnLoadStage();
		}
	}

	/// <summary>
	/// Sets up the offline tutorial battle: one stage with no server data, whose enemies the
	/// tutorial commands bring in through AddPoolNoPhoton.
	/// </summary>
	public void LoadTutorial()
	{
		_isLocalMode = true;
		_StartResult = null;
		_Battle = null;
		_Stage = null;
		EnemyStatuses.Clear();
		_CurrentStageCount = 0;
		_CurrentWaveCount = 0;
		_MaxStageCount = 1;
		_IsBattleLast = true;
		_IsStageLast = true;
		isNoTimeLimit = true;
		BuildStageMapGrid();
		CalculationCount();
		_IsAnalysis = true;
		LoadedStage = 0;
	}

	#endregion

	#region ウェーブ

	/// <summary>
	/// Makes the given wave current, loading its stage first when that changed. The master then
	/// brings out each enemy of the wave that is not out or dead yet, at its start position.
	/// </summary>
	public void AddStageWaveEnemys(int stage, int wave)
	{
		if (_StartResult == null || _StartResult.stage_list == null || stage < 0 || stage >= _StartResult.stage_list.Length)
		{
			Debug.LogError("StageManager.AddStageWaveEnemys: no stage " + stage);
			return;
		}
		StageList stageList = _StartResult.stage_list[stage];
		if (stageList.waves == null || wave < 0 || wave >= stageList.waves.Length)
		{
			Debug.LogError("StageManager.AddStageWaveEnemys: no wave " + wave + " in stage " + stage);
			return;
		}
		if (stage != LoadedStage)
		{
			LoadStage(stage);
		}

		Waves waveData = stageList.waves[wave];
		_CurrentStageCount = stage;
		_CurrentWaveCount = wave;
		_IsStageLast = wave >= stageList.waves.Length - 1;
		_NextPopCount = waveData.next_pops;
		waveDead = false;

		// The master tells the battle stage when a stage starts (its first wave); the battle rule
		// is known by then.
		if (wave == 0 && PhotonNetwork.isMasterClient && SingletonPhotonMonoBehaviour<BattleStage>.hasInstance)
		{
			SingletonPhotonMonoBehaviour<BattleStage>.instance.OnChangeStage(stage + 1);
		}

		if (PhotonNetwork.isMasterClient && waveData.enemies != null)
		{
			for (int i = 0; i < waveData.enemies.Length; i++)
			{
				BringOut(waveData.enemies[i].enemy_no);
			}
		}

		if (EnemyStatus.ChangeWave != null)
		{
			EnemyStatus.ChangeWave();
		}
		CalculationCount();
		_ChangeVolue = true;
	}

	/// <summary>
	/// Brings out every enemy of the current stage that has not come out yet, whatever its wave,
	/// and marks those already out as activated. Used when the battle has stalled.
	/// </summary>
	public void SetFullActive()
	{
		foreach (EnemyStatus status in EnemyStatuses.Values.ToList())
		{
			if (status.stage != _CurrentStageCount || status.isDead)
			{
				continue;
			}
			if (status.isMade)
			{
				status.isActivated = true;
			}
			else if (PhotonNetwork.isMasterClient)
			{
				BringOut(status.enemyNo);
			}
		}
	}

	/// <summary>
	/// Counts the current stage's enemies and kills, all kills, and the enemies out in the field
	/// (dying ones included, as they stay out until put back in the pool).
	/// </summary>
	public void CalculationCount()
	{
		int stageMax = 0, stageKill = 0, totalKill = 0, active = 0;
		foreach (EnemyStatus status in EnemyStatuses.Values)
		{
			if (status.stage == _CurrentStageCount)
			{
				stageMax++;
				if (status.isDead)
				{
					stageKill++;
				}
			}
			if (status.isDead)
			{
				totalKill++;
			}
			if (status.poolEnable)
			{
				active++;
			}
		}
		_TotalEnemyCount = EnemyStatuses.Count;
		_CurrentStageMaxEnemyCount = stageMax;
		_CurrentStageKillCount = stageKill;
		_TotalKillCount = totalKill;
		_ActiveEnemyCount = active;
	}

	/// <summary>
	/// Moves the battle on from the counts: the last kill of the last stage ends it, a cleared
	/// stage runs OnCallNextStage, and a wave thinned to its next-pop count puts up the wave point
	/// whose reaching loads the next wave (on the last stage, which has no wave point, the wave
	/// loads at once). The tutorial moves on by its own commands.
	/// </summary>
	public void CheckStageWaveEvents()
	{
		if (_StartResult == null || _StartResult.stage_list == null || _CurrentStageCount >= _StartResult.stage_list.Length)
		{
			return;
		}
		if (SingletonMonoBehaviour<TutorialSceneManager>.hasInstance)
		{
			return;
		}
		CalculationCount();

		bool stageCleared = _CurrentStageMaxEnemyCount > 0 && _CurrentStageKillCount >= _CurrentStageMaxEnemyCount;
		if (stageCleared)
		{
			if (_IsBattleLast)
			{
				if (SingletonPhotonMonoBehaviour<BattleStage>.hasInstance)
				{
					SingletonPhotonMonoBehaviour<BattleStage>.instance.OnEnemyDeathMoment();
				}
			}
			else if (OnCallNextStage != null)
			{
				Action next = OnCallNextStage;
				OnCallNextStage = null;
				next();
			}
			return;
		}

		StageList stageList = _StartResult.stage_list[_CurrentStageCount];
		int nextWave = _CurrentWaveCount + 1;
		if (stageList.waves == null || nextWave >= stageList.waves.Length || _ActiveEnemyCount > _NextPopCount)
		{
			return;
		}
		// The next wave waits until every enemy of the current one has come out.
		foreach (EnemyStatus status in EnemyStatuses.Values)
		{
			if (status.stage == _CurrentStageCount && status.wave == _CurrentWaveCount && !status.isMade)
			{
				return;
			}
		}
		if (!SingletonPhotonMonoBehaviour<BattleStage>.hasInstance)
		{
			return;
		}
		BattleStage battleStage = SingletonPhotonMonoBehaviour<BattleStage>.instance;
		if (battleStage.isLoadedNextWavePoint)
		{
			return;
		}
		battleStage.SetNextWavePoint();
		int stage = _CurrentStageCount;
		if (!battleStage.isLoadedNextWavePoint)
		{
			// No wave point on the last stage: the next wave comes at once.
			if (PhotonNetwork.isMasterClient)
			{
				battleStage.CallLoadWave(stage, nextWave);
			}
			return;
		}
		PlayerCharacter.OnNextWave = () =>
		{
			// Only the master loads the wave; LoadWave reaches every client.
			if (PhotonNetwork.isMasterClient && SingletonPhotonMonoBehaviour<BattleStage>.hasInstance)
			{
				SingletonPhotonMonoBehaviour<BattleStage>.instance.CallLoadWave(stage, nextWave);
			}
		};
	}

	/// <summary>
	/// Puts away the dead enemies still lying in the field.
	/// </summary>
	public void BuryCorpses()
	{
		foreach (Poolee poolee in PoolManager._Pool.Values.ToList())
		{
			if (poolee.IsActive && poolee.EnemyCharacter != null && poolee.EnemyCharacter._isDead)
			{
				PoolManager.DisablePool(poolee.EnemyNo, poolee.ViewId, poolee.IsSummons);
			}
		}
	}

	#endregion

	#region プール

	/// <summary>
	/// Tutorial pools without Photon: makes count enemies of the given id locally, each under the
	/// next pool number (which stands for the view id).
	/// </summary>
	public void AddPoolNoPhoton(int enemyId, int count)
	{
		string prefabName = GetPrefabName(enemyId);
		GameObject prefab = PhotonManager.LoadPrefab(BattleModel.GetEnemyResourceCategory(prefabName) + ":" + prefabName);
		if (prefab == null)
		{
			Debug.LogError("StageManager.AddPoolNoPhoton: no prefab for enemy " + enemyId + " (" + prefabName + ")");
			return;
		}
		for (int i = 0; i < count; i++)
		{
			GameObject obj = (GameObject)Instantiate(prefab, new Vector3(0, -3, 0), Quaternion.identity);
			obj.name = prefabName;
			EnemyCharacter enemy = obj.GetComponent<EnemyCharacter>();
			_MaxPoolCount++;

			Poolee poolee = new Poolee();
			poolee.ViewId = _MaxPoolCount;
			poolee.Enemyobj = obj;
			poolee.EnemyCharacter = enemy;
			poolee.EnemyId = enemyId;
			poolee.PrefabName = prefabName;
			if (enemy != null && enemy.photonView != null)
			{
				enemy.photonView.viewID = poolee.ViewId;
			}
			obj.SetActive(false);
			PoolManager.AddPool(poolee);
		}
	}

	/// <summary>
	/// Prefab name of an enemy id, from its m_quest_map_battle_wave_enemy row; empty when unknown.
	/// </summary>
	public string GetPrefabName(int enemyId)
	{
		string name;
		if (_PrefabNames.TryGetValue(enemyId, out name))
		{
			return name;
		}
		MQuestMapBattleWaveEnemy enemy = DatabaseHelper.GetQuestMapBattleWaveEnemy(enemyId);
		name = (enemy != null && enemy.prefab_name != null) ? enemy.prefab_name : string.Empty;
		_PrefabNames[enemyId] = name;
		return name;
	}

	public Vector3 GetEnemyInitialPosition(int enemyNo)
	{
		EnemyStatus status;
		if (EnemyStatuses.TryGetValue(enemyNo, out status))
		{
			return status.startPos;
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Master only: one pooled enemy per status, so a client joining later receives a pooled
	/// object for every enemy that can still come out.
	/// </summary>
	private void CreatePools()
	{
		foreach (EnemyStatus status in EnemyStatuses.Values.ToList())
		{
			try
			{
				int viewId = PoolManager.AddEnemyPool(status.enemyId, status.enemyNo);
				status.viewId = viewId;
				if (PoolManager._Pool.ContainsKey(viewId))
				{
					PoolManager._Pool[viewId].EnemyId = status.enemyId;
				}
				_MaxPoolCount++;
			}
			catch (Exception e)
			{
				Debug.LogError("StageManager: cannot pool enemy " + status.enemyId + " : " + e.Message);
			}
		}
		// Nothing could be pooled, so there is nothing to wait for.
		if (_MaxPoolCount == 0)
		{
			_IsEndPool = true;
		}
	}

	/// <summary>
	/// Master only: enables a pooled enemy for the status, taking its own pooled object when free,
	/// else a free one of the same prefab, else a new one.
	/// </summary>
	private void BringOut(int enemyNo)
	{
		EnemyStatus status;
		if (!EnemyStatuses.TryGetValue(enemyNo, out status) || status.isMade || status.isDead)
		{
			return;
		}
		int viewId = status.viewId;
		if (viewId <= 0 || !PoolManager._Pool.ContainsKey(viewId) || PoolManager._Pool[viewId].IsActive)
		{
			viewId = PoolManager.FindPoolViewId(GetPrefabName(status.enemyId), status.enemyId);
			if (viewId <= 0)
			{
				viewId = PoolManager.AddEnemyPool(status.enemyId, enemyNo);
			}
		}
		status.viewId = viewId;
		PoolManager.EnablePool(enemyNo, viewId, status.enemyId, false, status.startPos);
	}

	#endregion

	#region ステージ

	/// <summary>
	/// Remaining battle time as "mm:ss", counted from the start time by the server clock; "00:00"
	/// once it has run out.
	/// </summary>
	public string GetBattleTimeLimitEx(long startTime)
	{
		int limit = _StartResult != null ? _StartResult.time_limit : 0;
		long remain = startTime + limit - ApiServerTime.Time;
		if (remain < 0)
		{
			remain = 0;
		}
		return string.Format("{0:D2}:{1:D2}", remain / 60, remain % 60);
	}

	/// <summary>
	/// Converts a position to the cell of stageMapGrid it lies in, clamped to the grid.
	/// </summary>
	public void CheckPositionToGrid(out int x, out int z, Vector3 position)
	{
		Rect rect = BackgroundInfo._CurMovableRect;
		int cols = stageMapGrid.GetLength(0);
		int rows = stageMapGrid.GetLength(1);
		x = Mathf.Clamp(Mathf.FloorToInt((position.x - rect.xMin) / stageMapGridSize.x), 0, cols - 1);
		z = Mathf.Clamp(Mathf.FloorToInt((position.y - rect.yMin) / stageMapGridSize.y), 0, rows - 1);
	}

	/// <summary>
	/// Divides the movable area into cells of stageMapGridSize and keeps each cell's centre, with
	/// z following y as characters do.
	/// </summary>
	private void BuildStageMapGrid()
	{
		Rect rect = BackgroundInfo._CurMovableRect;
		int cols = Mathf.Max(1, (int)Math.Ceiling(rect.width / stageMapGridSize.x));
		int rows = Mathf.Max(1, (int)Math.Ceiling(rect.height / stageMapGridSize.y));
		stageMapGrid = new Vector3[cols, rows];
		for (int x = 0; x < cols; x++)
		{
			for (int z = 0; z < rows; z++)
			{
				float px = rect.xMin + (x + 0.5f) * stageMapGridSize.x;
				float py = rect.yMin + (z + 0.5f) * stageMapGridSize.y;
				stageMapGrid[x, z] = new Vector3(px, py, py);
			}
		}
	}

	/// <summary>
	/// The stage's drops become the battle stage's chests, keyed by the kill (counted from 1 in
	/// the stage) that drops them.
	/// </summary>
	private void SetChests(StageList stageList)
	{
		if (!SingletonPhotonMonoBehaviour<BattleStage>.hasInstance)
		{
			return;
		}
		Dictionary<int, StData> chests = SingletonPhotonMonoBehaviour<BattleStage>.instance._ChestManagement;
		chests.Clear();
		if (stageList.drop_list == null)
		{
			return;
		}
		foreach (DropList2 drop in stageList.drop_list)
		{
			StData sd = new StData(stageList.stage_no, drop.commodity_type, drop.commodity_id, drop.commodity_num, drop.commodity_param);
			sd.key = drop.report_key;
			sd.isRare = DatabaseHelper.GetCommodityType(drop.commodity_type) != null
				&& GetIconAndName.GetCommodityRare(drop.commodity_type, drop.commodity_id) >= 2;
			chests[drop.drop_cnt] = sd;
		}
	}

	private void SwitchBackground(StageList stageList)
	{
		string background = stageList.background;
		if (string.IsNullOrEmpty(background) && _Stage != null)
		{
			background = _Stage.background;
		}
		if (string.IsNullOrEmpty(background) || background.Length <= 1)
		{
			background = BattleModel._DefaultMapName;
		}
		int screens = (_Stage != null && _Stage.screens > 0) ? _Stage.screens : 2;
		try
		{
			SingletonExecInEdit<BackgroundManager>.instance.SwitchBg(background, screens);
		}
		catch (Exception e)
		{
			Debug.LogError("StageManager: background " + background + " : " + e.Message);
		}
	}

	/// <summary>
	/// Enemies that summon get their summon groups pooled.
	/// </summary>
	private void SetSummonGroups()
	{
		if (!SingletonMonoBehaviour<SummonsManager>.hasInstance)
		{
			return;
		}
		SummonsManager summonsManager = SingletonMonoBehaviour<SummonsManager>.instance;
		summonsManager.groupIds.Clear();
		foreach (int enemyId in EnemyStatuses.Values.Select(s => s.enemyId).Distinct())
		{
			MQuestMapBattleWaveEnemy enemy = DatabaseHelper.GetQuestMapBattleWaveEnemy(enemyId);
			if (enemy != null && enemy.summon_id > 0 && !summonsManager.groupIds.Contains(enemy.summon_id))
			{
				summonsManager.groupIds.Add(enemy.summon_id);
			}
		}
		summonsManager.CreateSummonsPool();
	}

	/// <summary>
	/// "x,y" or "x,y,z" (":" also separates); z defaults to y.
	/// </summary>
	private static Vector3 ParsePosition(string position)
	{
		if (string.IsNullOrEmpty(position))
		{
			return Vector3.zero;
		}
		string[] parts = position.Split(new[] { ',', ':' }, StringSplitOptions.RemoveEmptyEntries);
		float[] v = new float[3];
		for (int i = 0; i < parts.Length && i < 3; i++)
		{
			float.TryParse(parts[i].Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v[i]);
		}
		return new Vector3(v[0], v[1], parts.Length >= 3 ? v[2] : v[1]);
	}

	#endregion

	#region Photon

	/// <summary>
	/// The master answers a status request (sent without content) with every status; the others
	/// apply the master's made (114) and dead (115) notices.
	/// </summary>
	private void OnStageEvent(byte eventCode, object content, int senderId)
	{
		if (eventCode == (byte)PHOTON_COMMAND.ASK_ENEMY_STATUS)
		{
			if (content != null || !PhotonNetwork.isMasterClient)
			{
				return;
			}
			Hashtable statuses = new Hashtable();
			foreach (EnemyStatus status in EnemyStatuses.Values)
			{
				Hashtable ht = new Hashtable();
				status.Serialize(ht);
				statuses[status.enemyNo] = ht;
			}
			PhotonNetwork.RaiseEvent((byte)PHOTON_COMMAND.ASK_ENEMY_STATUS, statuses, true, null);
			return;
		}
		if ((eventCode == 114 || eventCode == 115) && !PhotonNetwork.isMasterClient)
		{
			Hashtable ht = content as Hashtable;
			EnemyStatus status;
			if (ht == null || !ht.ContainsKey("n") || !EnemyStatuses.TryGetValue((int)ht["n"], out status))
			{
				return;
			}
			if (eventCode == 114)
			{
				status.isMade = true;
			}
			else
			{
				status.isDead = true;
			}
		}
	}

	#endregion
}
