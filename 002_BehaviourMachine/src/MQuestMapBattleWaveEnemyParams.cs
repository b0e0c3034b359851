/*
 * Turns stored enemy stats into a BattleParam by multiplying every field by 0.01, so a stored hp
 * of 150000 becomes hp_max 1500.
 */
using System;

[Serializable]
public class MQuestMapBattleWaveEnemyParams : BaseMQuestMapBattleWaveEnemyParams {
	
	public BattleParam GetBattleParam()
	{
		// The element block is a nested object initializer, so it assigns into the element
		// instance BattleParam already holds rather than creating a new one.
		return new BattleParam
		{
			hp_max			= hp * 0.01f,
			atk				= atk * 0.01f,
			def				= def * 0.01f,
			spell_atk		= spell_atk * 0.01f,
			spell_def		= spell_def * 0.01f,
			avoid			= avoid * 0.01f,
			critical		= critical * 0.01f,
			stagger_atk		= stagger_atk * 0.01f,
			stagger_def		= stagger_def * 0.01f,
			down_atk		= down_atk * 0.01f,
			down_def		= down_def * 0.01f,
			element = {
				fire_atk	= fire_atk * 0.01f,	
				fire_def	= fire_def * 0.01f,
				ice_atk		= ice_atk * 0.01f,
				ice_def		= ice_def * 0.01f,
				thunder_atk	= thunder_atk * 0.01f,
				thunder_def	= thunder_def * 0.01f,
				light_atk	= light_atk * 0.01f,
				light_def	= light_def * 0.01f,
				dark_atk	= dark_atk * 0.01f,
				dark_def	= dark_def * 0.01f
			}
		};
	}
}
