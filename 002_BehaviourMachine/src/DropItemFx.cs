/*
 * Base for dropped objects that hop from a start height, bounce with shrinking speed and then
 * rest. OnEnable randomises speed and angle and starts JumpRoutine, and Jump or a subclass sets
 * the start height. Once the bounce has died out, the routine fires _jumpEndAction once. Disabling
 * the object fires _endAction once. Both are cleared, so handlers added for one use do not carry
 * over into the next.
 */
using UnityEngine;
using System.Collections;

public abstract class DropItemFx : LordaVik
{
	public event System.Action _endAction;
	protected event System.Action _jumpEndAction;

	public GameObject _uiRoot;
	public float _speed;
	public float _delayJump;

	#region protected変数
	protected float _defSpeed;
	protected float _x;
	protected float _y;
	
	protected Transform _uiTransform;
	protected float _uiPosMinY;
	
	protected float _angle = 75f;
	protected float _gravity = 40f;
	
	protected Vector2 _vec = Vector2.zero;
	#endregion
	
	protected virtual void Awake()
	{
		// Awake runs before the first OnEnable, so this keeps the inspector value before OnEnable
		// overwrites _speed.
		_defSpeed = _speed;
	}

	protected virtual void OnEnable()
	{
		_speed = Random.Range(10f, 12f);
		_angle = Random.Range(60f, 120f);
		_x = 0f;
		_y = 0f;
		
		_vec = Vector2.zero;
		_vec.x = _speed * Mathf.Cos(0.017444445f*_angle);
		_vec.y = _speed * Mathf.Sin(0.017444445f*_angle);
		
		_uiTransform = _uiRoot.transform;
		
		_uiTransform.localPosition = Vector3.zero;
		
		StartCoroutine(JumpRoutine());
	}
	
	protected virtual void Start()
	{}
	
	public void Jump(float height, System.Action endAction = null)
	{
		_y = height;

		if(endAction != null)
		{
			_endAction += endAction;
		}

        SoundManager.instance.PlaySE(2, 17, notPlaySoundTime : 0.05f);
	}

	protected virtual IEnumerator JumpRoutine()
	{
		yield return new WaitForSeconds(_delayJump);

		transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		while(true)
		{
			if (_speed > 0.05f) 
			{
				_x += _vec.x * Time.deltaTime;
				_y += _vec.y * Time.deltaTime;
				
				_vec.y -= _gravity * Time.deltaTime;
				
				transform.AddPositionX(_vec.x*Time.deltaTime);
				_uiTransform.SetLocalPositionY(_y > _uiPosMinY ? _y : _uiPosMinY);
				
				// Each ground contact keeps 80% of the speed. From 11 it takes 25 contacts to drop
				// to about 0.042 and end the bounce.
				if (_y < _uiPosMinY) 
				{
					_speed *= 0.8f;
					_vec = Vector2.zero;
					_vec.x += _speed * Mathf.Cos(0.017444445f*_angle);
					_vec.y += _speed * Mathf.Sin(0.017444445f*_angle);
				}
			} 
			else 
			{
				// Settling takes two frames: the first snaps the height to _uiPosMinY, and the
				// next fires _jumpEndAction and ends the routine.
				if(_uiTransform.localPosition.y != _uiPosMinY)
				{
					_uiTransform.SetLocalPositionY(_uiPosMinY);
				}
				else
				{
					if(_jumpEndAction != null)
					{
						_jumpEndAction();
						_jumpEndAction = null;
					}

					yield break;
				}
			}
			
			yield return null;
		}
	}
	
	protected virtual void OnDisable()
	{
		_speed = _defSpeed;

		if(_endAction != null)
		{
			_endAction();
			_endAction = null;
		}

		_jumpEndAction = null;
	}

	public void ResetAction()
	{
		_endAction = null;
	}
}
