using UnityEngine;

namespace BehaviourMachine
{
	[NodeInfo(
		category = "Extends/Action/"
	)]
	public class ReverseAction : CharacterAction
	{
		Transform target;

		public float thresholdX = 1f;
		public bool Loop_infinity;
		public float _time = 1f;
		public int Loop_Count = 1;

		bool _Init;
		bool _Dir;
		float _timer;

		int LoopOut;
		
		public override void OnEnable()
		{
			// The timer starts past _time so the first turn happens on the first update.
			_timer = _time + 0.1f;
			LoopOut = 0;
		}
		
		public override Status Update()
		{
			var status = base.Update();

			if (enemy._target != null && target != enemy._target.transform)
				target = enemy._target.transform;

			if (target == null)
				return status;

			// Each loop counts two turns, so Loop_Count of 1 allows two flips.
			if (LoopOut < Loop_Count * 2 || Loop_infinity == true)
			{
				Turn();
			}
			return status;
		}

		public override void OnDisable()
		{
			_timer = _time + 0.1f;
			LoopOut = 0;
		}

		void Turn()
		{
			if (PhotonNetwork.isMasterClient == false)
				return;

			if (_timer < _time)
			{
				_timer += Time.deltaTime;
				return;
			}
			else
			{
				// Subtracting _time instead of zeroing it keeps the leftover time, so the turn
				// interval doesn't drift.
				_timer -= _time;
			}
			if (Loop_infinity == false)
				LoopOut++;
			//몬스터 방향 결정
			if (_Init == false)
			{
				//최초 변경점이 몬스터보다 왼쪽에 있다면 몬스터는 왼쪽, 오른쪽에 있다면 오른쪽 기준으로 잰다.
				if (target.position.x < this.self.transform.position.x)
				{
					enemy._direction = -1;
					_Dir = false;
				}
				else
				{
					enemy._direction = 1;
					_Dir = true;
				}
				_Init = true;
			}
			//변경점의 위치에 따라 몬스터 방향 변경
			//타겟의 X 좌표가 몬스터 기준으로 우측에 있으면 Dir값을 true, 왼쪽이면 Dir값을 false로;
			//오른쪽
			if (_Dir == true)
			{
				//변경점이 몬스터보다 왼쪽에 있으면 몬스터 좌향.
				if (target.position.x < this.self.transform.position.x - thresholdX)
				{
					enemy._direction = -1;
					_Dir = false;
				}
			}
			//왼쪽
			else
			{
				//변경점이 몬스터보다 오른쪽에 있으면 몬스터 우향.
				if (target.position.x > this.self.transform.position.x + thresholdX)
				{
					enemy._direction = 1;
					_Dir = true;
				}
			}
			// The final flip makes the monster face away from the side worked out above, and it
			// flips back and forth on each turn.
			enemy._direction *= -1;
		}
	}

}
