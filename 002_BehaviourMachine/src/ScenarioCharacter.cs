/*
 * Stands in a scenario scene for one character. The first Update after user data is ready
 * registers it with the scenario manager and gets a character object: the local player through a
 * dummy seed, a given prefab, or an enemy or NPC resource. That first pass also pauses the
 * character's state machine, sets up an AnimationLooper and builds the effects dictionary. Later
 * frames only adjust depth and height. PurgeChara undoes the setup, and PlayEffect shows one of
 * the prepared effects.
 */
#define _DEBUGLOGFATAL
using UnityEngine;
using System.Collections;
using System.Collections.Generic;    // List<T>を使うときに必要

public class ScenarioCharacter : MonoBehaviour
{

	public GameObject loadprefab;
	public string LoadCategory;
	public string LoadName;

	public GameObject characterObject = null;

	public CharacterComponent character;
	public bool isPlayer = false;

	/// <summary>
	/// Created at most once by CreatePlayer and destroyed by PurgeChara; while set, PurgeChara also
	/// re-enables the state machine component.
	/// </summary>
	private PlayerSeed dummyPlayerSeed;

	public string StartMotion;
	public bool StartFlip;
   public AnimationLooper animationLooper;
	public bool Inited = false;

	/// <summary>
	/// When set, PurgeChara hands the character object back to this parent instead of destroying or
	/// returning the seed.
	/// </summary>
	private Transform _PurgeParent;

	public float height;
	public GameObject shadow;

	public GameObject[] effectPrefab;

	[System.Serializable]
	public struct BundleInfo
	{
		public string category;
		public string path;
	}
	public List<BundleInfo> effectPrefabInfo;

   [System.Obsolete("キャラクターをバトルステージに返すフラグらしいがバトルでは別に生成されるため非推奨")]
   public bool _noDispose = false;
	
	/// <summary>
	/// PurgeChara destroys the character object only while this is true; CreatePlayer clears it so
	/// the pooled player object survives, and PurgeChara sets it back afterwards.
	/// </summary>
	protected bool isNewInstance = true;

	public float opacity = 0.5f;
	public Vector3 CharacterMessagePoint = new Vector3(0,4);

   public Dictionary<string, Scenario_EffectObject> effects = new Dictionary<string, Scenario_EffectObject>();

   /// <summary>
   /// Point `height` above this object, e.g. height 2 at (1,0,0) gives (1,2,0).
   /// </summary>
   public Vector3 skeletonPosition{
      get{
         return new Vector3(0,height,0) + transform.position;
      }
   }

	/// <summary>
	/// An object assigned in the inspector is adopted at once; otherwise Update obtains one.
	/// </summary>
	void Start(){
		if(characterObject != null){
			SetCharacterObject(characterObject);
		}
	}
    void Update () {
		// Setup can return early (no object loaded, player skeleton not built) and, with Inited
		// still false, runs again next frame.
		if (UserDataManager.ready && Inited == false) {
			if (SingletonMonoBehaviour<ScenarioSceneManager>.instance != null) {
				// The check keeps repeated setup frames from registering this twice.
				if (SingletonMonoBehaviour<ScenarioSceneManager>.instance.isScenarioCharacter (this) == false) {
					SingletonMonoBehaviour<ScenarioSceneManager>.instance.AddScenarioCharacter (this);
				}
			}

			if (characterObject == null) {
				if (isPlayer)
				{
					SetCharacterObject(CreatePlayer());
				}
				else if (loadprefab != null)
				{
					SetCharacterObject(Instantiate(loadprefab) as GameObject);
				}
				else if (LoadCategory.Contains("enemy")){
					// The "_symbol" suffix is dropped only to find the category; the full name is
					// loaded, e.g. "slime_symbol" uses the category of "slime" and loads
					// "slime_symbol".
					var resourcePath = BattleModel.GetEnemyResourceCategory(LoadName.Replace("_symbol",string.Empty));
					var res = SingletonMonoBehaviour<ResourceManager>.instance.getResource(resourcePath,LoadName);
					SetCharacterObject(Instantiate(res) as GameObject);
				}else{
					// The resource name is the text before the first underscore: "guard_2" loads
					// "Character/Npc/scenario/guard_2/guard", while "npc001_a" uses the shared
					// folder and loads "Character/Npc/npc001/npc001".
					string resourcePath = "Character/Npc/scenario/"+LoadName+"/";
					string[] split = LoadName.Split('_');
					string res_name = split[0];
					if(res_name.Contains("npc00")){
						resourcePath = "Character/Npc/"+res_name+"/";
					}
					Object res = SingletonMonoBehaviour<ResourceManager>.instance.getResource( "prefab_npc", resourcePath + res_name );
					if(res == null){
						Debug.LogError("npc load error. : resourcePath : " + resourcePath +" : LoadName : "+ LoadName);
					}
					SetCharacterObject(Instantiate( res ) as GameObject);
				}
			}

			// SetCharacterObject ignores null, so a failed load leaves this null and setup repeats
			// next frame.
			if (characterObject == null) { return; }
			
			if (isPlayer){
				// The player skeleton may not exist yet; returning here before the shadow is made
				// retries next frame.
				if ((character as PlayerCharacter)._skeleton == null)
				{
					return;
				}
				GameObject shadowPrefab = Instantiate(Resources.Load("LocalData/BattleScene/shadow")) as GameObject;
				shadowPrefab.transform.ResetTransform(gameObject.transform);
				shadowPrefab.transform.localScale = Vector3.one*2;
				shadow = shadowPrefab;
			}
			if(animationLooper == null){
            animationLooper = gameObject.AddComponent<AnimationLooper>();
				// The Spine path is used when there is no legacy Animation component. Update(0)
				// builds a missing state so the Complete handler can be attached.
				if(character == null || (character != null && character.GetComponent<Animation>() == null)){
					animationLooper.skeletonAnimation = characterObject.GetComponent<SkeletonAnimation>();
					if(animationLooper.skeletonAnimation != null){
						if(animationLooper.skeletonAnimation.state == null){
							animationLooper.skeletonAnimation.Update(0);
						}
						animationLooper.skeletonAnimation.state.Complete += animationLooper.OnSpineComplete;
					}
				}else{
					animationLooper.animation = character.GetComponent<Animation>();
				}
            animationLooper.character = this;
        }
			if (string.IsNullOrEmpty(StartMotion) == false)
				animationLooper.Play(StartMotion, true);

			// Later frames set z to -5 plus y instead, e.g. y 2 gives z -3.
			transform.SetLocalPositionZ (-5);

			// Non-player objects must carry a child named "shadow".
			if(shadow == null)
				shadow = characterObject.transform.FindChild("shadow").gameObject;

			if (character != null) {
				character._isJump = true;
				// SetFlip gets the inverse of StartFlip. Without a component, StartFlip true gives
				// x scale 1 and false gives -1.
				character.SetFlip (StartFlip == false);
			} else {
				transform.SetLocalScaleX((StartFlip?1:-1));
			}
			List<GameObject> ls = new List<GameObject> ();
			// A null entry here, or an unloadable bundle below, throws before Inited is set.
			foreach (GameObject prefab in effectPrefab) {
				if (prefab == null) {
					throw new UnityException ("prefab reference is null.");
				}
				GameObject go = GameObject.Instantiate (prefab) as GameObject;
				ls.Add (go);
			}
			foreach (BundleInfo info in effectPrefabInfo) {
				GameObject prefab = SingletonMonoBehaviour<ResourceManager>.instance.getResource<GameObject> (info.category, info.path);
				if (prefab == null) {
					throw new UnityException ("cannot load prefab : category : " + info.category + " : path : " + info.path);
				}
				GameObject go = Instantiate (prefab) as GameObject;
				ls.Add (go);
			}
			// Each effect is parented here and placed at its defaultPosition, or at zero with a
			// new ScenarioEffect. It is then hidden and stored under its name without "(Clone)".
			// Two effects with the same name make Add throw.
			foreach (GameObject go in ls) {
				go.transform.parent = transform;

				var seff = go.GetComponent<ScenarioEffect> ();
				if (seff != null) {
					go.transform.localPosition = seff.defaultPosition;
				} else {
					seff = go.AddComponent<ScenarioEffect> ();
					seff.animator = go.GetComponent<Animator> ();
					go.transform.localPosition = Vector3.zero;
				}

				Scenario_EffectObject eff = new Scenario_EffectObject ();
				eff.obj = go;
				eff.sef = seff;
				eff.obj.SetActive (false);

				string name = go.name.Replace ("(Clone)", string.Empty);
				effects.Add (name, eff);
			}
			Inited = true;
		} else {
			transform.SetLocalPositionZ (-5+transform.localPosition.y);
		}

		// Each frame the component gets the height, or the object is raised and its child shadow
		// lowered by the same amount, e.g. height 1.5 gives object y 1.5 and shadow y -1.5.
		if (characterObject) {
			if(character){
				character._height = height;
			}else {
				characterObject.transform.SetLocalPositionY (height);
				shadow.transform.SetLocalPositionY (-height);
			}
		}
	}

	/// <summary>
	/// Adopts the object and turns off area sync. The state machine is paused: for the player its
	/// object and AnimationControl are switched off, for others the fsm component. Footprint
	/// components in children, inactive ones included, are enabled.
	/// </summary>
	void SetCharacterObject(GameObject value){
		if (value == null) {
			return;
		}

		characterObject = value;
		
		character = characterObject.GetComponent<CharacterComponent>();
		if (character){
			if(character is PlayerCharacter){
				(character as PlayerCharacter).ChangeAreaSync(false);
			}else if(character is EnemyCharacter){
				(character as EnemyCharacter).ChangeAreaSync(false);
			}
			//ステートマシンを一時停止する
			if(character._fsm != null){
				if (isPlayer){
					character._fsm.gameObject.SetActive(false);
					if(character.GetComponent<AnimationControl>() != null)
						character.GetComponent<AnimationControl>().enabled = false;
				}else {
					character._fsm.enabled = false;
				}
			}
		}
		FootPrintSymbolSE[] fpss = transform.GetComponentsInChildren<FootPrintSymbolSE>(true);
		foreach(FootPrintSymbolSE fps in fpss){
			fps.enabled = true;
		}

		StartCoroutine(ResetTransForm(gameObject));
	}

	/// <summary>
	/// Waits one frame, then calls ResetTransform on the character object against this object.
	/// </summary>
	IEnumerator ResetTransForm(GameObject parent){
		yield return true;
		characterObject.ResetTransform(gameObject);
	}

	public Transform getTransform(){
		return transform;
	}

	/// <summary>
	/// Builds the dummy seed once and loads the player from the pool. It then reparents the player,
	/// marks it as the local, non-moving player and initialises it from the current user data.
	/// </summary>
	public GameObject CreatePlayer(){

		GameObject ret_player = null;

		if (ret_player == null) {
			
			if(dummyPlayerSeed == null){
				
				// 仕方ないので、プレイヤーがいない場合にダミーをだすことにした。。部屋にnpc置いてあるのでぶつかると危ない。。
				var dummySeedPos = new Vector3 (0, 0, 0);
				DebFunc.Log("PlayerSeed");
				GameObject dummySeed = Instantiate (Resources.Load ("PlayerSeed"),dummySeedPos,Quaternion.identity) as GameObject;
				this.dummyPlayerSeed = dummySeed.GetComponent<PlayerSeed> ();
				dummyPlayerSeed._isScenarioDummy = true;
				dummySeed.transform.parent = transform;
				dummySeed.transform.localPosition = dummySeedPos;
				this.dummyPlayerSeed.LoadPlayerPrefabFromPool ();
			}

			if (dummyPlayerSeed != null) {
				
				ret_player = dummyPlayerSeed._Player.gameObject;
				ret_player.transform.parent = transform;
				
				var player = ret_player.GetComponent<PlayerCharacter> ();	// チュートリアルとかで名前だけ変えたいときにいる
				player.isMe = true;
				player._direction = 1;

				player._UserId = UserDataManager.instance._UserDataCur.t_user.id;

				player.dontMove = true;

				player.ChangeAreaSync(false);

				this.CallOnInit(player);
				isNewInstance = false;
			}
			
		} else {
			this._PurgeParent = ret_player.transform.parent;
			isNewInstance = false;
		}
		return ret_player;
	}
	
	/// <summary>
	/// Removes the seed from the global seed list. It fills the player's name, level, equipment,
	/// hair, face and gender, flagged as scenario-created, and hands them to
	/// networkCharacter.OnInit. A sub weapon is sent only when its id is above 0.
	/// </summary>
	void CallOnInit(PlayerCharacter character){

		Dictionary<string, object> data = new Dictionary<string, object> ();

		character.seed.playerName = UserDataManagerBase.t_user.titleName;
		character.SetLv(UserDataManagerBase.t_user.level);
		PlayerSeed._SeedList.Remove(character.seed);

		data ["_UserId"] = character._UserId.ToString ();
		data ["name"] = UserDataManagerBase.t_user.titleName;
		data ["lv"] = UserDataManagerBase.t_user.level;
		if (UserDataManager.equipMain != null) {
			data ["equip_main"] = UserDataManager.equipMain.equip_id;
		}
		if (UserDataManager.equipSub != null && UserDataManager.equipSub.id > 0) {
			data ["equip_sub"] = UserDataManager.equipSub.equip_id;
		}
		data ["equip_body"] = UserDataManager.equipBody.equip_id;
		data ["equip_head"] = UserDataManager.equipHead.equip_id;
		data ["equip_dress_body"] = UserDataManager.GetEquipDressBodyId();
		data ["equip_dress_head"] = UserDataManager.GetEquipDressHeadId();
		
		data ["hair"] = UserDataManager.hair;
		data ["face"] = UserDataManager.face;
		
		data ["gender"] = UserDataManager.instance._UserDataCur.t_user_character.gender;
		data ["scenarioCreate"] = "true";
		
		character.networkCharacter.OnInit (data);
	}

	/// <summary>
	/// Reverses SetCharacterObject: area sync and the state machine come back on. The object then
	/// goes to its saved parent, or the dummy seed is released and destroyed. A camera target
	/// pointing here is cleared before the object is moved or destroyed and the references are
	/// dropped.
	/// </summary>
	public void PurgeChara(){

		if (character != null) {
			if(character is PlayerCharacter){
				(character as PlayerCharacter).ChangeAreaSync(true);
			}else if(character is EnemyCharacter){
				(character as EnemyCharacter).ChangeAreaSync(true);
			}
			//ステートマシンも引き続き有効
			if(character._fsm != null){
				// Only a player without a dummy seed skips re-enabling the fsm component.
				if (isPlayer && dummyPlayerSeed == null){
					character._fsm.gameObject.SetActive(true);
			
				}else {
					
					character._fsm.gameObject.SetActive(true);
					character._fsm.enabled = true;

				}
			}
		}
		
		if (_PurgeParent != null) {
			//僕は同じ場所にいる
			characterObject.transform.parent = _PurgeParent;
         if(PlayerCharacter.LocalPlayer.gameObject == characterObject){
            characterObject.transform.localPosition = Vector3.zero;
         }

		}else if(dummyPlayerSeed != null){
			//僕は帰る
			dummyPlayerSeed.UnsetPlayerObj();
			Destroy(dummyPlayerSeed.gameObject);
		}
		
		//カメラをリセット
		if(SingletonExecInEditNoLateUpdate<CameraController>.instance.target == this.gameObject) {
			SingletonExecInEditNoLateUpdate<CameraController>.instance.target = null;
		}
		
		if(_noDispose){
			if(SingletonPhotonMonoBehaviour<BattleStage>.hasInstance == true) {
				characterObject.transform.parent = SingletonPhotonMonoBehaviour<BattleStage>.instance.transform;
			}
		}else {
			if(isNewInstance){
				Destroy(characterObject);
			}
		}
		
		characterObject = null;
		character = null;

		isNewInstance = true;
	}

	/// <summary>
	/// Unknown names are ignored. The effect restarts at defaultPosition plus position, e.g.
	/// (0,1,0) plus (2,0,0) gives (2,1,0). flip mirrors the x scale, and animationTime starts
	/// ScenarioEffect's auto-disable countdown.
	/// </summary>
	public void PlayEffect(string effectName,Vector3 position,string animationName=null, float animationTime = 1f,bool flip = false){
		if (effects.ContainsKey (effectName)) {
			effects [effectName].obj.transform.localPosition = effects [effectName].sef.defaultPosition;
			effects [effectName].obj.transform.AddPosition (position.x,position.y,position.z);
			effects [effectName].obj.transform.SetLocalScaleX (flip?-1:1);
			effects [effectName].obj.SetActive (true);

			if (string.IsNullOrEmpty (animationName) == false
			    && effects [effectName].sef.animator != null) {
				effects [effectName].sef.animator.Play(animationName);
			}

			effects [effectName].sef.auto_disableTime = animationTime;
		}
	}
}
