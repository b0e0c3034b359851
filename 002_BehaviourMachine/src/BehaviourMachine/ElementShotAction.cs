/*
 * Before each ShotAction update, picks a random element from randomElementBullet, creates the
 * bullet for it and plays a staff-start effect recoloured to that element's damage type.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace BehaviourMachine
{
	[NodeInfo(
		category = "Extends/Action/",
		icon = "Math",
		description = "T"
	)]
	public class ElementShotAction : ShotAction
	{
		public RondomElementBullet randomElementBullet;

		public ElementShotAction()
			:base()
		{

		}
		public override void Awake()
		{
			base.Awake();
		}
		
		public override void OnEnable()
		{
			base.OnEnable();
		}
		
		public override Status Update()
		{
			// The integer Random.Range excludes the upper bound, so every index from 0 to Length-1
			// can be picked.
			randomElementBullet.CreateBullet( randomElementBullet.elements[Random.Range(0,randomElementBullet.elements.Length)] );
			// Dark elements use a separate effect name; all others share "staff_start".
			var se = (randomElementBullet.currentElement.damageType != BattleDamageType.dark) ? "staff_start" : "staff_start_alpha_bland";
			StageEffect effect = player.playerEffectManager.PlayEffect(false, se, Vector3.zero, 0, false, 0, 0);
			if ( effect != null )
			{
				ElementColorMaterial ecm = effect.gameObject.GetComponent< ElementColorMaterial >() ;
				if( ecm != null )
				{
					ecm.ChangeElement(randomElementBullet.currentElement.damageType);
				}
			}
			return base.Update();
		}	
	}
}
