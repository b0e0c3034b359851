/*
 * A singleton that spawns stage effect prefabs by name and parents them under itself. Names come
 * from a newline-separated text asset, and prefabs load from Resources under StageEffect/. Each
 * spawned object gets a StageEffect whose _OnDone marks it finished, drops it from its per-type
 * waiting list and runs the caller's callback. It then destroys the object unless pooled. Effects
 * of a waiting type other than None queue per type, so a new one starts only after the listed ones
 * have had time to run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StageEffectController : SingletonMonoBehaviour<StageEffectController> {
    public TextAsset _TextStageEffectPrefabList;
	[ReadOnly]public List<string> _StageEffectPrefabNameList;


	Dictionary<StageEffect.EffectWaitingType, List<StageEffect>> stockEffcts = new System.Collections.Generic.Dictionary<StageEffect.EffectWaitingType, List<StageEffect>>();


	private string GetPrefabName( string aEffectName )
	{
		// This is a substring match, so the first entry containing the name wins. Null means no
		// match, and PlayEffect then spawns nothing.
		var l_lenght = _StageEffectPrefabNameList.Count;
		for (int i = 0; i < l_lenght; i++) {
			if( _StageEffectPrefabNameList[i].Contains(aEffectName) ){
				return _StageEffectPrefabNameList[i];
			}
		}
		return null;
	}

	protected override void Awake()
	{
		base.Awake();
		string l_text = _TextStageEffectPrefabList.text;
		// Windows line endings are normalised before splitting so entries carry no trailing
		// carriage return.
		l_text = l_text.Replace("\r\n", "\n");
		string[] l_prefab_name = l_text.Split('\n');
		_StageEffectPrefabNameList.AddRange( l_prefab_name );
	}

	#region BattleMessage用
	public void PlayEffectBattleMessage(string aEffectName, string message) {
		// This reuses a finished child from GetReuseEffct. Only pooled effects survive finishing,
		// so both paths pass isPool true.
		GameObject l_obj = GetReuseEffct<BattleMessage>();
		if (l_obj != null) {
			RadyEffect(l_obj, aEffectName, null, 1, false, message, true, StageEffect.EffectWaitingType.BattleMessage);
		} else {
			PlayEffect(aEffectName, null, 1, false, message, true, StageEffect.EffectWaitingType.BattleMessage);
		}
	}
	#endregion

	public void PlayEffect( string aEffectName,
	                        Action aOnDone = null,
	                        float aPlayCnt = 1,
		bool isTutorial = false,
		string message = null,
		bool isPool = false,
		StageEffect.EffectWaitingType effectWaitingType = StageEffect.EffectWaitingType.None)
	{
		
		string prefabName = GetPrefabName( aEffectName );
		if( !string.IsNullOrEmpty(prefabName ) ) {

			GameObject player_obj = (GameObject)Instantiate(Resources.Load("StageEffect/" + prefabName ));
			RadyEffect(player_obj, aEffectName, aOnDone, aPlayCnt, isTutorial, message, isPool, effectWaitingType);
		}
	}

	public void ClearEffctAll()
	{
		// The waiting lists are replaced together with destroying the children, so no destroyed
		// effect stays queued.
		stockEffcts = new Dictionary<StageEffect.EffectWaitingType, List<StageEffect>>();
		CommonFunc.AllChildDestroy(gameObject);
	}

	public GameObject GetReuseEffct<T>() where T : Component{
		var l_children = CommonFunc.GetAllChild<T, StageEffect> (this.gameObject);

		foreach(var it in l_children){
			// isFinish is set by the _OnDone built in RadyEffect and cleared when the effect is
			// readied again.
			if(it.isFinish){
				return it.gameObject;
			}
		}

		return null;
	}

	private void RadyEffect(
		GameObject go,
		string aEffectName,
		Action aOnDone = null,
		float aPlayCnt = 1,
		bool isTutorial = false,
		string message = null,
		bool isPool = false,
		StageEffect.EffectWaitingType effectWaitingType = StageEffect.EffectWaitingType.None
		) {

		go.transform.parent = transform;
		go.transform.localScale = Vector3.one;

		var l_stage_effect = go.GetComponent<StageEffect>();
		if( l_stage_effect == null ){
			l_stage_effect = go.AddComponent<StageEffect>();
		}
		l_stage_effect.effectWaitingType = effectWaitingType;

		// This runs after parenting and the scale reset to one, so local position and scale end up
		// multiplied by the root's scale.
		TransformCorrection(go.transform);

		// Per-prefab setup of child labels and icons. The Battle_start label shows the current
		// quest name, or stays empty for a tutorial or an unknown quest.
		if( aEffectName == "Battle_start" )
		{
			if (isTutorial) {
				go.GetComponentInChildren<UILabel>().text = String.Empty;
			} else {
				var quest = DatabaseHelper.GetQuest(UserDataManager._AreaId, UserDataManager._QuestId);
				if (quest != null) {
					go.GetComponentInChildren<UILabel>().text = quest.name;
				} else {
					go.GetComponentInChildren<UILabel>().text = String.Empty;
				}
			}
		}
		else if( aEffectName == "Quest_start" )
		{
			go.GetComponentInChildren<locationIconList>().SetLocationIcon(UserDataManager._SelectLocationId);
			if (parts_body_area_select.SELECT_QUEST_TYPE == QuestType.mission) {
				go.GetComponentInChildren<UILabel>().text = "全ての条件を達成せよ";
			} else {
				go.GetComponentInChildren<UILabel>().text = "TARGETを倒せ！";
			}
		}
		else if( aEffectName == "14_Panel_Quest_clear_fx_02" )
		{
			go.GetComponentInChildren<locationIconList>().SetLocationIcon(UserDataManager._SelectLocationId);
		}
		else if (aEffectName == "BattleMessage")
		{
			if(message != null) {
				go.GetComponentInChildren<UILabel>().text = message;
			}
			l_stage_effect._PosDef = new UnityEngine.Vector3(0, 0.2f, 0);
		}

		l_stage_effect.isFinish = false;
		l_stage_effect._PlayCnt = aPlayCnt;
		// This is reassigned on every ready, so a reused object drops its earlier caller's
		// callback.
		l_stage_effect._OnDone = () => {
			l_stage_effect.isFinish = true;
			if(stockEffcts.ContainsKey(l_stage_effect.effectWaitingType) && l_stage_effect.effectWaitingType != StageEffect.EffectWaitingType.None)
				stockEffcts[l_stage_effect.effectWaitingType].Remove(l_stage_effect);
			if( aOnDone != null ) {
				aOnDone();
			}
			if( !isPool ) {
				Destroy(go);
			}
		};
		
		// Type None starts without queueing. For a queued type, the first effect starts without
		// delay and creates the list; later ones wait for the summed remaining time of those still
		// listed.
		if(l_stage_effect.effectWaitingType == StageEffect.EffectWaitingType.None) {
			this.WaitThenCallbackRoutine(() => {
				go.SetActive(true);
			});
		}
		else {
			if (stockEffcts.ContainsKey(l_stage_effect.effectWaitingType)) {
				this.WaitThenCallbackRoutine(GetEffctStartWaitingTime(l_stage_effect.effectWaitingType), () => {
					go.SetActive(true);
				});
			}
			else {
				this.WaitThenCallbackRoutine(() => {
					go.SetActive(true);
				});
				stockEffcts[l_stage_effect.effectWaitingType] = new List<StageEffect>();
			}
			stockEffcts[l_stage_effect.effectWaitingType].Add(l_stage_effect);
		}
	}

	private float GetEffctStartWaitingTime(StageEffect.EffectWaitingType effectWaitingType) {
		float returnValue = 0f;

		foreach(StageEffect eff in stockEffcts[effectWaitingType]) {
			// Each listed effect adds twice its remaining normalized time. For example, 0.3 and
			// 0.5 left give 1.6.
			returnValue += eff.GetRemainTime()*2;
		}

		return returnValue;
	}

    private void TransformCorrection( Transform aTra )
    {
        var l_localPos = aTra.localPosition;
        // For example, root scale (2,2,2) turns local position (0,0.1,0) into (0,0.2,0) and scale
        // 1 into 2.
        l_localPos.x = l_localPos.x * aTra.root.localScale.x;
        l_localPos.y = l_localPos.y * aTra.root.localScale.y;
        l_localPos.z = l_localPos.z * aTra.root.localScale.z;
        aTra.localPosition = l_localPos;

        var l_localScl = aTra.localScale;
        l_localScl.x = l_localScl.x * aTra.root.localScale.x;
        l_localScl.y = l_localScl.y * aTra.root.localScale.y;
        l_localScl.z = l_localScl.z * aTra.root.localScale.z;
        aTra.localScale = l_localScl;
    }
}
