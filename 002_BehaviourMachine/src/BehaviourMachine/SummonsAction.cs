/*
 * Behaviour node that, when enabled, spawns the summons listed for its enemy's wave entry through
 * SummonsManager. It does nothing when the entry's summon_id is 0 or summons.isSummoned is already
 * set. Spawning happens only on the master client, or when the enemy's network character is
 * disabled. For each summon info, the enemy id is replaced by a level-adjusted one and a spawn
 * point is chosen. The wave entry's position_type picks the area (the whole movable rect or the
 * enemy's surroundings), each info's position_id picks a side or the center of it, and the random
 * point is passed through CameraController.AdjustmentPoint.
 */
using System;
using UnityEngine;

namespace BehaviourMachine
{
	//------------------------------------------------------------------------------------------------  PUBLIC CLASSES  -----

	[NodeInfo(
		category = "Extends/Action/",
		icon     = "UnityEditor.AnimationWindow",
		description = "Waits an interval of time to tick its child"
		)]
	public class SummonsAction : CharacterAction
	{
		//---------------------------------------------------------------------------------------  PUBLIC PROPERTIES  ----

		//-------------------------------------------------------------------------------------  CONSTRUCTION / DESTRUCTION  ----

	    private Summons summons;

		//---------------------------------------------------------------------------------------------  CONSTRUCTION  ----
		public SummonsAction ()
		{
		}


		//---------------------------------------------------------------------------------------------  PUBLIC METHODS  ----

		public override void OnEnable ()
		{
     		base.OnEnable();
			// Cached from the enemy before the isSummoned check below reads it.
			summons = enemy.summons;

			var summonIndex = enemy._mQuestMapBattleWaveEnemy.summon_id;
			if (summonIndex == 0 || summons.isSummoned) {
				return;
			}
			if (PhotonNetwork.isMasterClient || !enemy.networkCharacter.enabled) {
			    // The summon list is looked up by the wave entry's summon_id; each info carries an
			    // enemy id and a position id.
			    var infos = SummonsManager.instance.summonedInfos[summonIndex];
			    foreach (var info in infos) {
			        var summonEnemyId = info.enemy_id;
                    // The id from the summon table is replaced by the one adjusted to this enemy's
                    // level before it is passed to AddSummons.
                    summonEnemyId = EnemyUtil.GetEnemyIdByLv(summonEnemyId, enemy);

			        var position = GetPosition((SuPosType)info.position_id);

			        SummonsManager.instance.AddSummons(summonEnemyId, position);
			    }
			}
		}

        private Vector3 GetPosition(SuPosType posType) {
            var position = Vector3.zero;
            // The area comes from the wave entry, so every summon of this enemy uses the same
            // area, while the side comes from each info.
            var posArea = (SuPosArea)enemy._mQuestMapBattleWaveEnemy.position_type;
            switch (posArea) {
                case SuPosArea.all:
                    position = AreaAll(posType);
                    break;
                case SuPosArea.vicinity:
                    position = AreaVicinity(posType);
                    break;
            }

            return position;
        }

        private Vector3 AreaAll(SuPosType posType) {
            var rect = CameraController.instance.movableRect;

            // Thirds of the movable rect. Top, bottom, left and right confine one axis to the
            // outer third on that side and leave the other axis random over the whole rect.
            var partialWidth = rect.width / 3;
            var partialHeight = rect.height / 3;

            // Both axes start random over the full rect; each case overwrites only the axis it
            // constrains.
            var randX = UnityEngine.Random.Range(rect.xMin, rect.xMax);
            var randY = UnityEngine.Random.Range(rect.yMin, rect.yMax);

            switch (posType) {
                case SuPosType.top:
                    randY = UnityEngine.Random.Range(rect.yMax - partialHeight, rect.yMax);
                    break;
                case SuPosType.bottom:
                    randY = UnityEngine.Random.Range(rect.yMin, rect.yMin + partialHeight);
                    break;
                case SuPosType.left:
                    randX = UnityEngine.Random.Range(rect.xMin, rect.xMin + partialWidth);
                    break;
                case SuPosType.right:
                    randX = UnityEngine.Random.Range(rect.xMax - partialWidth, rect.xMax);
                    break;
                case SuPosType.center:
                    // Center uses plus or minus one sixth, which is the middle third on each axis.
                    // For example, width 12 gives partialX 2, so x falls within center.x ± 2.
                    var partialX = rect.width / 6;
                    var partialY = rect.height / 6;
                    randX = UnityEngine.Random.Range(rect.center.x - partialX, rect.center.x + partialX);
                    randY = UnityEngine.Random.Range(rect.center.y - partialY, rect.center.y + partialY);
                    break;
            }

            // The z coordinate is given the y value, as in every point built in this file.
            return CameraController.instance.AdjustmentPoint(new Vector3(randX, randY, randY));
        }

        private Vector3 AreaVicinity(SuPosType posType) {
            var rect = CameraController.instance.movableRect;

            var randX = UnityEngine.Random.Range(rect.xMin, rect.xMax);
            var randY = UnityEngine.Random.Range(rect.yMin, rect.yMax);

            var target = enemy._targetPlayerChara;
            // Without a target player, the result is Vector3.zero whatever was rolled above.
            if (target == null) {
                return Vector3.zero;
            }

            var gridSize = target._GridSystem.gridSize;
            // The sides reach two target-grid cells from the enemy's own position. For example,
            // with gridSize (1.5, 1), top gives x in [cx−3, cx+3] and y in [cy, cy+2], while
            // center stays within one cell on each axis.
            var partialX = gridSize.x * 2;
            var partialY = gridSize.y * 2;
            var center = (Vector2)enemy.actualTransform.position;

            switch (posType) {
                case SuPosType.top:
                    randX = UnityEngine.Random.Range(center.x - partialX, center.x + partialX);
                    randY = UnityEngine.Random.Range(center.y, center.y + partialY);
                    break;
                case SuPosType.bottom:
                    randX = UnityEngine.Random.Range(center.x - partialX, center.x + partialX);
                    randY = UnityEngine.Random.Range(center.y - partialY, center.y);
                    break;
                case SuPosType.left:
                    randX = UnityEngine.Random.Range(center.x - partialX, center.x);
                    randY = UnityEngine.Random.Range(center.y - partialY, center.y + partialY);
                    break;
                case SuPosType.right:
                    randX = UnityEngine.Random.Range(center.x, center.x + partialX);
                    randY = UnityEngine.Random.Range(center.y - partialY, center.y + partialY);
                    break;
                case SuPosType.center:
                    randX = UnityEngine.Random.Range(center.x - gridSize.x, center.x + gridSize.x);
                    randY = UnityEngine.Random.Range(center.y - gridSize.y, center.y + gridSize.y);
                    break;
            }

            return CameraController.instance.AdjustmentPoint(new Vector3(randX, randY, randY));
        }
    }
}
