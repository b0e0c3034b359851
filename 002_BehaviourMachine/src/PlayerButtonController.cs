/*
 * On Start, a Player-tagged object writes the four player button singletons' objects into its
 * Blackboard variables BtnNormal, BtnWeapon, BtnSkill and BtnChange, each only if that variable
 * exists.
 */
using UnityEngine;

using BehaviourMachine;


public class PlayerButtonController : MonoBehaviour
{
	Blackboard _Blackboard;


	void Start()
		
	{
		// シーン変更で参照が外れるので、シーン go をつけて取り直す


		if(gameObject.tag=="Player" && PlayerButtonNormal.instance!=null)
		{
			_Blackboard = GetComponent<Blackboard>();

			var _BtnNormal = _Blackboard.GetGameObjectVar("BtnNormal");
			if(_BtnNormal!=null)
			{
				_BtnNormal.Value = PlayerButtonNormal.instance.gameObject;
			}

			var _BtnWeapon = _Blackboard.GetGameObjectVar("BtnWeapon");
			if(_BtnWeapon!=null)
			{
				// Only PlayerButtonNormal.instance is checked, so the other three singletons must
				// already exist as well.
				_BtnWeapon.Value = PlayerButtonWeapon.instance.gameObject;
			}

			var _BtnSkill = _Blackboard.GetGameObjectVar("BtnSkill");
			if(_BtnSkill!=null)
			{
				_BtnSkill.Value = PlayerButtonSkill.instance.gameObject;
			}

			var _BtnChange= _Blackboard.GetGameObjectVar("BtnChange");
			if(_BtnChange!=null)
			{
				_BtnChange.Value = PlayerButtonSwitchWeapon.instance.gameObject;
			}
		}
	}

	
	
}
