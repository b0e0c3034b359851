/*
 * Shows a guard effect while the parent character is guarding. The effect starts when the parent's
 * Shaker begins shaking.
 */
using UnityEngine;

public class Guard : MonoBehaviour
{
	public GameObject _guardEffect;
	public CharacterComponent _character;
	public float _effectTime;
	
	private float _time;
	bool _isEffectStart;
	private Shaker _shaker;
	private PlayerCharacter _player;
	private EnemyCharacter _enemy;
	
	void Awake(){
		_isEffectStart = false;
		
		_shaker = transform.parent.gameObject.GetComponent<Shaker>();
		_character = transform.parent.GetComponent<CharacterComponent>();
		
		if(_character is PlayerCharacter){
			_player = _character as PlayerCharacter;
		}else{
			_enemy = _character as EnemyCharacter;
		}
	}

	void Update(){
		// When not guarding, _isEffectStart stays false, so the check runs again on every frame
		// while shaking continues.
		if(_shaker.shaking && !_isEffectStart){
			GuardStart();
		}
		if(_isEffectStart){
			
			_time += Time.deltaTime;
			
			// Once more than _effectTime seconds have built up, the effect is hidden and the timer
			// resets so the next shake can start it again.
			if(_time > _effectTime){
				
				_guardEffect.SetActive(false);
				
				_isEffectStart = false;
				
				_time = 0;
			}
		}
	}
	
	void GuardStart(){
		if(_player != null){
			if(_player != null && _player._isGuard){
				_guardEffect.SetActive(true);
				_isEffectStart = true;
			}
		}else if(_enemy != null){
			if(_enemy._isGuard){
				_guardEffect.SetActive(true);
				_isEffectStart = true;
			}
		}
	}
}
