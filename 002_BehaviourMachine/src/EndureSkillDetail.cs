/*
 * Lets a player who has just dropped to 0 HP survive at 1 HP. This happens when their HP before
 * the killing hit was at least a threshold fraction of max HP, taken from the skill's main or sub
 * condition param depending on which effect slot this detail fills.
 */
using UnityEngine;

/// <summary>食いしばり</summary>
public class EndureSkillDetail : BaseSkillDetail
{
	public EndureSkillDetail( BaseSkillFx skillFx ) : base( skillFx ) {}
	
	public override void Init() {}

	protected override void ApplyToPlayer( PlayerBodyGroup playerBody )
	{
		base.ApplyToPlayer( playerBody );
		
		PlayerCharacter player = playerBody._Player;

		if( player._BattleParam.hp == 0 )
		{
			// 死んでいる時のみ
			float	hp			= player._LastReceivedDamage.prev_hp;
			float	maxHp		= player._BattleParam.hp_max;
			// The initial 100 is always replaced by one of the branches below.
			float	invokeParam = 100;
			
			if( _SkillData.effect_main_id == _SkillDetailData.id )
			{
				invokeParam = _SkillData.main_condition_param / 100f;
			}
			else
			{
				invokeParam = _SkillData.sub_condition_param  / 100f;
			}
			
			// A param of 30 gives 0.3. A prev_hp of 450 out of 1000 is 0.45, so the player is
			// revived.
			if( ( hp / maxHp ) >= invokeParam )
			{
				player._BattleParam.hp = 1;
				
				// With a positive threshold, clearing prev_hp makes a repeat call fail the check
				// until a new hit records it.
				player._LastReceivedDamage.prev_hp	 = 0;
				
				player._isDead = false;
				player._fsm.SendEvent( -1302437326 );
				
				ApplyHpRecoveryFx( player );
				
				player.StopBadStatusAll();
				
				// The base is called directly because the override below is empty, so applied
				// actions run only on a revival.
				base.RunAppliedActions( player );
			}
		}
		else
		{
			Debug.LogError( "player did not die." );
		}
		
	}
	
	protected override void RunAppliedActions( BattleCharacter chara )
	{
	}
	
	protected override void ApplyOwn()
	{
		base.ApplyOwn();
		ApplyToPlayer( _SkillFx._Player._MainBodyGroup );
	}
}
