/*
 * Moves the grandparent transform along the character's facing over _Time seconds, then disables
 * itself, which starts any chained action. _AnimationCurve shapes the progress and _Distance
 * scales it.
 */
using UnityEngine;

public class MonoActionDash : MonoAction
{
	public float _Time;
	public float _Distance;
	public AnimationCurve _AnimationCurve;

	Vector3 _V3StartPos;
	Vector3 _V3Dir;
	float	_CurTime;

	protected override void UpdateRun(){
		_CurTime += Time.deltaTime;

		if( _CurTime >= _Time ){ 
			enabled = false; 
		}else{
			// With _Time 0.5 and _Distance 2, at 0.25 seconds a curve value of 0.5 puts the object
			// 1 unit from the start; the frame that reaches _Time disables instead of moving.
			transform.parent.parent.position = _V3StartPos + _V3Dir * _AnimationCurve.Evaluate( _CurTime / _Time ) * _Distance;
		}
	}

	protected override void OnEnableRun(){
		_V3StartPos = transform.parent.parent.position;
		_CurTime = 0.0f;

		if( !_PlayerCharacter ){
			_PlayerCharacter = transform.GetComponentInParent<PlayerCharacter>();
		}


		// A direction of 1 means right; any other value means left.
		if( _PlayerCharacter._direction == 1 ){
			_V3Dir = Vector3.right;
		}else{
			_V3Dir = Vector3.left;
		}
	}
}
