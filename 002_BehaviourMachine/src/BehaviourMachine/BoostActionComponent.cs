/*
 * Holds a movement vector and, whenever it is assigned, derives from it an XY-plane angle in
 * radians, a speed and a unit direction for later physics use.
 */
using UnityEngine;

namespace BehaviourMachine
{
	/// <summary>
	/// BoostActionComponent: ベクトルから速度・角度を導出.
	/// </summary>
	public class BoostActionComponent {

		private Vector3 move_velocity;
		private float _speedS;
		private float move_angleS;
		private Vector3 vec_diffS;

		public Vector3 move_vector
		{
			get { return(move_velocity); }
			set {
				// 移動完了したベクトルから物理移動計算用に情報を加工して受け渡す
				move_angle = Mathf.Atan2(value.y, value.x);
				// Dividing x by the cosine of the angle gives the XY length: for (3, 4) the angle
				// is about 0.927, its cosine 0.6, so speed is 3 / 0.6 = 5.
				_speed = 1/Mathf.Cos(move_angle) * value.x;
				move_velocity = value;
				// The angle and speed use only x and y, but normalized uses z as well.
				vec_diff = move_velocity.normalized;
			}
		}
		public float _speed {
			get { return (_speedS); }
			set { 
				_speedS = value;
			}
		}
		public float move_angle {
			get { return (move_angleS);}
			set { move_angleS = value;
			}
		}
		public Vector3 vec_diff { 
			get { return (vec_diffS);}
			set { vec_diffS = value;
			}
		}

		public BoostActionComponent(){
			
		}

	}
}
