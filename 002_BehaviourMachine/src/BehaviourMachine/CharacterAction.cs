/*
 * Base class for character behaviour nodes. It finds the CharacterComponent through
 * GetComponentFromParent, starting from the tree's transform or else the node's own, and caches
 * typed player, enemy and battle character references. Awake and SetCharacterComponent always
 * re-resolve these, while OnEnable and Update fill only what is still null, so subclasses must
 * call the base methods before using the fields. OnEnable also records the active state name on
 * the character.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine {
	public abstract class CharacterAction : ActionNode {
		[HideInInspector]
		protected CharacterComponent character;
		protected BattleCharacter battleChara ;
		protected PlayerCharacter player;
		protected EnemyCharacter enemy;

		protected CharacterAction() {
            
		}

		public override void OnEnable() {
			if(character == null){
				if(tree != null){
					character = tree.transform.GetComponentFromParent<CharacterComponent>();
				}else{
					character = self.transform.GetComponentFromParent<CharacterComponent>();
				}
			}
			if(tree != null){
				character._ChildFsmEnabledStateName = tree.stateName;
			} else {
				character._ChildFsmEnabledStateName = name;
			}
			// Player and enemy are exclusive through else-if; the battle character cast is tested
			// separately, so it is set whenever the character is a BattleCharacter.
			if(isPlayer && player == null){
				player = character as PlayerCharacter;
			}else if(isEnemy && enemy == null){
				enemy = character as EnemyCharacter;
			}

			if(isBattleCharacter && battleChara == null) {
				battleChara = character as BattleCharacter;
			}

		}

		public override void Awake() {
			if(tree != null){
				character = tree.transform.GetComponentFromParent<CharacterComponent>();
			}else{
				character = self.transform.GetComponentFromParent<CharacterComponent>();
			}
			if(isPlayer){
				player = character as PlayerCharacter;
			}else if(isEnemy){
				enemy = character as EnemyCharacter;
			}
			if(isBattleCharacter) {
				battleChara = character as BattleCharacter;
			}
		}

		public override Status Update () {
			if(character == null){
				if(tree != null){
					character = tree.transform.GetComponentFromParent<CharacterComponent>();
				}else{
					character = self.transform.GetComponentFromParent<CharacterComponent>();
				}
			}
			if(isPlayer && player == null){
				player = character as PlayerCharacter;
			}else if(isEnemy && enemy == null){
				enemy = character as EnemyCharacter;
			}
			if(isBattleCharacter && battleChara == null) {
				battleChara = character as BattleCharacter;
			}

            // Running is the default; subclasses call this first and then return their own status.
            return Status.Running;
		}

		/// <summary>
		/// Someones may execute judegment.
		/// </summary>
        protected bool ExecutionCheck() {
			// Playerでプレビューキャラでは実行出来ない。
			if(isPlayer && !player.isMe) return false;
			// Enemyでネットワークを実行していないタイプはMasterのみ実行出来る。
			if(isEnemy && !PhotonNetwork.isMasterClient && enemy.networkCharacter.enabled) return false;
			// Returns true for everything else, including characters that are neither player nor
			// enemy.
			return true;
		}

		public void SetCharacterComponent() {
			if(tree != null){
				character = tree.transform.GetComponentFromParent<CharacterComponent>();
			}else{
				character = self.transform.GetComponentFromParent<CharacterComponent>();
			}
			if(isPlayer){
				player = character as PlayerCharacter;
			}else if(isEnemy){
				enemy = character as EnemyCharacter;
			}
			if(isBattleCharacter) {
				battleChara = character as BattleCharacter;
			}
		}

		protected bool isBattleCharacter{
			// A null character is not a BattleCharacter, so all three checks are false until the
			// character is resolved.
			get{ return character is BattleCharacter; }
		}
		protected bool isPlayer{
			get{ return character is PlayerCharacter; }
		}
		protected bool isEnemy{
			get{ return character is EnemyCharacter; }
		}
        
    }
}
