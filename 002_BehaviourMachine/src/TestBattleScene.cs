/*
 * Holds inspector references for a battle test scene and each frame records the chosen weapon type
 * when it changes.
 */
using UnityEngine;

public class TestBattleScene : MonoBehaviour {

	public enum WeaponType
	{
		sword,
		hammer,
		lance,
		knuckle,
		wand
	}

	public GameObject _PlayerObj;
	public WeaponType _WeaponType;

	public GameObject _Skill1Pref;
	public GameObject _Skill2Pref;
	public GameObject _EnemyObj;

	GameObject _AttackedSkill1Obj;
	GameObject _AttackedSkill2Obj;

	WeaponType _PrevWeaponType;

	// Use this for initialization
	void Start () {
		

	}

	// Update is called once per frame
	void Update () {
	
		// _PrevWeaponType starts at sword, the enum default, so any other inspector choice counts
		// as a change on the first frame.
		if (_PrevWeaponType != _WeaponType) {

			_PrevWeaponType = _WeaponType;
		}




	}



}
