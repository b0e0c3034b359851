/*
 * Warps or moves a character to a randomly chosen grid offset. OnEnable picks the offset in one of
 * two ways: uniformly from warpPos plus random flicker, or from a pattern supplied by
 * MetalMandoragoraEvents. It also builds easings for both axes. Update does nothing on non-master
 * clients. Otherwise it waits delay seconds, then either adds eased movement each tick or
 * teleports once and sends onSuccess.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace BehaviourMachine
{
	[NodeInfo(
		category = "Extends/Move/",
		icon = "Animation",
		description = "T"
		)]
	public class GridWarpAction : CharacterAction
	{
		[VariableInfo(requiredField = false, nullLabel = "Don't Send", tooltip = "Event to send to the root parent when the condition is met")]
		public FsmEvent onSuccess;
		/// <summary>
		/// Event id sent when the mandoragora reports no usable pattern.
		/// </summary>
		private int onFailed = -10;
		public Vector2 flicker = new Vector2(0,0);
		public MetalMandoragoraEvents use_metalmandoragora;
		public float delay;
		public Vector2[] warpPos;
		public bool movePosMode;

		private float delayTimeCount;
		private bool endwarp;
		private Vector2 addoffset;

		public float moveTime;
		public Easing.EasingType easingType = Easing.EasingType.easeInSine;
		private float moveTimeCount;
		private Easing moveXEasing;
		private Easing moveYEasing;

		public GridWarpAction() : base () {}
		
		public override void OnEnable()

		{
			base.OnEnable();
			delayTimeCount = 0;
			endwarp = false;
			float rand;
			float flick_rand_x;
			float flick_rand_y;
			if(use_metalmandoragora == null){
				rand = Random.Range(0.0f,100.0f);
				flick_rand_x = Random.Range(-flicker.x, flicker.x);
				// Y flicker spans half the range of X. For example, flicker (2,2) gives x in -2..2
				// and y in -1..1.
				flick_rand_y = Random.Range(-flicker.y / 2, flicker.y / 2);
				addoffset = new Vector2(flick_rand_x,flick_rand_y);
				int count;
				for(count = 0; count < warpPos.Length; count++){
					// Equal buckets: with 4 entries each covers 25. A roll of 60 subtracts 25
					// twice, leaves 10 and selects index 2.
					if(rand < 100.0f / warpPos.Length){
						addoffset += warpPos[count];
						break;
					}
					else{
						rand -= 100.0f / warpPos.Length;
					}
				}
				// Float Random.Range can return exactly 100, which passes every bucket; the last
				// entry is then used.
				if(count >= warpPos.Length){
					addoffset += warpPos[count - 1];
				}			
			}else{
				int pattern = use_metalmandoragora.GetWarpPattern();
				if(pattern ==  use_metalmandoragora.warpSet.Length){
					// Leaves before the easings are created.
					tree.SendEvent(onFailed);
					return;
				}
				var warpSetPattern = use_metalmandoragora.GetWarpSetPattern(pattern);
				rand = Random.Range(0.0f,100.0f);
				int count;
				for(count = 0; count < warpSetPattern.warpPos.Length; count++){
					if(rand < 100.0f / warpSetPattern.warpPos.Length){
						addoffset = warpSetPattern.warpPos[count].Pos;
						// The chosen entry's flicker replaces the field, so this value remains on
						// the component afterwards.
						flicker = warpSetPattern.warpPos[count].flicker;
						break;
					}
					else{
						rand -= 100.0f / warpSetPattern.warpPos.Length;
					}
				}
				if(count >= warpSetPattern.warpPos.Length){
					addoffset = warpSetPattern.warpPos[count - 1].Pos;
					flicker = warpSetPattern.warpPos[count - 1].flicker;
				}
				flick_rand_x = Random.Range(-flicker.x, flicker.x);
				flick_rand_y = Random.Range(-flicker.y / 2, flicker.y / 2);
				addoffset = addoffset + new Vector2(flick_rand_x,flick_rand_y);
			}
			moveXEasing = Easing.create( easingType, moveTime, addoffset.x, false );
			moveYEasing = Easing.create( easingType, moveTime, addoffset.y, false );
		}
		public override void OnDisable()
		{
			base.OnDisable();
		}
		public override Status Update()
		{
			Status baseStatus = base.Update();
			
			//ホストがいなければ何もしない。
			if(!PhotonNetwork.isMasterClient)  return baseStatus;

			if (!endwarp) {
				if (delayTimeCount > delay) {
					
					if(movePosMode)
					{
						// This branch never sets endwarp or sends onSuccess, so offsets keep being
						// added on every later tick.
						character.transform.AddLocalPositionX(moveXEasing.Update());
						character.transform.AddLocalPositionY(moveYEasing.Update());
					}else{
						// X is measured from the camera position and passed through
						// AdjustmentPoint.
						var cpos = CameraController.instance.AdjustmentPoint(new Vector3(addoffset.x,0,0) + CameraController.instance.transform.position);
						character.transform.SetPositionX(cpos.x);
						// Y is measured from the bottom half of the movable area. For example, an
						// area height of 10 and offset Y of 3 give local Y -2.
						character.transform.SetLocalPositionY(addoffset.y - BackgroundInfo._CurMovableRect.size.y / 2);
						if (onSuccess.id != 0)
						{
							owner.root.SendEventMasterOnly(onSuccess.id);
						}
						endwarp = true;
					}
				} else {
					// Movement begins on the tick after the counter exceeds delay.
					delayTimeCount += Time.deltaTime;
				}
			}

			return baseStatus;
		}
	}//GridWarpAction class
}//BehaviourMachine namespace
