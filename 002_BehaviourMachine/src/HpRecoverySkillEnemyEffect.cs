/*
 * Effect that restores a fraction of the enemy's HP unless it is dead. It shows the battle message
 * only as part of Apply.
 */
using UnityEngine;

public class HpRecoverySkillEnemyEffect : BaseSkillEnemyEffect 
{
	float _ratio;
	
	public HpRecoverySkillEnemyEffect( EnemySkill skill )
		: base(skill)
	{
		// For example, "25" becomes 0.25. The invariant culture keeps "." as the decimal
		// separator.
		_ratio = float.Parse(_data.paramDic["Percent"], System.Globalization.CultureInfo.InvariantCulture)* 0.01f;
	}
	
	//ディスプレイ表示省略
	protected override void DispSkillTelop ()
	{
		// Invoke's own message call does nothing here. Apply calls the base version itself.
		return ;
	}

	public override void Apply ()
	{
		if(!_enemy._isDead)
		{
			base.DispSkillTelop();
			_enemy.HpRecovery( _ratio , 0 );
		}
	}
}
