/*
 * Hides its own object in Awake and turns its first child on each time it is enabled. haveSkill
 * looks up that child once and caches it. Every disable except the first, which comes from Awake's
 * own deactivation, clears the skill meter's active and wait flags.
 */
using UnityEngine;

public class SkillRoot : MonoBehaviour {

	private CharacterComponent _chara;
	GameObject _GoChild;
	bool _Init;
	bool _HaveSkillCheck;

	public bool haveSkill{
		get{
			if( !_HaveSkillCheck ){
				if( transform.childCount > 0 ){
					_GoChild = transform.GetChild( 0 ).gameObject;
				}
				_HaveSkillCheck = true;
			}

			return _GoChild != null;
		}
	}
	
	void Awake () {
		_chara = transform.parent.GetComponent<CharacterComponent>();
		
		if( !_Init ){
			gameObject.SetActive( false );
		}
	}//aw

	void OnEnable () {
		if( _GoChild || haveSkill ){
			_GoChild.SetActive( true );
		}
	}//oe

	void OnDisable () {
		if( !_Init ){
			_Init = true;
		}else{
			SkillMeter.instance._SkillActive = false;
			SkillMeter.instance._SkillWait = false;
		}
	}//od
}
