/*
 * Holds a tutorial step until one chosen condition about the local player, enemies or input
 * becomes true. OnInit resets the counters that its condition accumulates and checks once, and
 * OnRun checks again on each call through CheckStatus, which also writes the measured value into
 * count. The accumulating conditions keep state in count, _diff_p and oldComboCount between calls,
 * so they rely on OnInit running first. For the dodge condition, OnFinish clears the player's
 * dodge counter.
 */
using UnityEngine;

public class TutorialCommand_If : TutorialCommandCompornent
{
	public enum COMMAND_IFTYPE
	{
		NONE,
		LOW_ACTIVE_ENEMY,
		USER_PLAYER_NEAR_OBJECT,
		USER_PLAYER_MOVE_DIFF,
		USER_PLAYER_DODGE_COUNT,
		USER_PLAYER_ATTACK_SEQUENCE,
		USER_PLAYER_STATE_NAME,
		USER_PLAYER_WEAPON_MAIN_OR_SUB,
		BUTTON_PUSH_MAIN_ATTACK,
		BUTTON_PUSH_SUB_ATTACK,
		BUTTON_PUSH_SKILL,
		USER_PLAYER_STATE_NAME_OUT,
		USER_PLAYER_ATTACK_HIT,
	}

	public COMMAND_IFTYPE ifType;

	/// <summary>
	/// The threshold's meaning depends on ifType: an enemy limit, a distance, a count, or 0 for the
	/// main weapon and any other value for the sub weapon.
	/// </summary>
	public float if_value = 0f;
	public GameObject if_value_GameObject;
	public string if_value_string;
	public float count;
	int oldComboCount = 0;

	private Vector3 _diff_p;


	public override bool OnInit()
	{
		switch(ifType)
		{
		// Starts accumulating distance from the player's current position, so only movement after
		// this step counts.
		case COMMAND_IFTYPE.USER_PLAYER_MOVE_DIFF:
			count = 0;
			_diff_p = PlayerCharacter.LocalPlayer.transform.position;
			break;
		case COMMAND_IFTYPE.USER_PLAYER_ATTACK_HIT:
			count = 0;
			oldComboCount = 0;
			break;
		}

		return CheckStatus();
	}

	public override bool OnRun()
	{
		return CheckStatus();
	}

	public bool CheckStatus()
	{
		switch(ifType)
		{
		case COMMAND_IFTYPE.LOW_ACTIVE_ENEMY:
			if (TutorialBattleStage.instance != null)
			{
				count = TutorialBattleStage.instance.ActiveEnemyCount;
			}
			else
			{
				count = SingletonMonoBehaviour<StageManager>.instance._ActiveEnemyCount;
			}

			// The threshold is truncated: an if_value of 1.5 becomes 1, so the check passes only
			// when no enemies are active.
			return count < (int)if_value;
		case COMMAND_IFTYPE.USER_PLAYER_NEAR_OBJECT:
			Vector3 pos = if_value_GameObject.transform.position;
			if (PlayerCharacter.LocalPlayer != null)
			{
				if (PlayerCharacter.LocalPlayer.dontMove)
					return false;

				// The Vector3 arguments convert to Vector2 and drop z, so only the planar distance
				// is compared.
				count = Vector2.Distance(pos, PlayerCharacter.LocalPlayer.transform.position);

				return count < if_value;
			}
			break;
		case COMMAND_IFTYPE.USER_PLAYER_MOVE_DIFF:
			Vector3 next_p = PlayerCharacter.LocalPlayer.transform.position;
			// Adds the distance moved since the previous check, then stores the new position; a
			// move from (0,0) to (3,4) adds 5.
			count += Vector2.Distance(next_p,_diff_p);
			_diff_p = next_p;
			return count > if_value;
		case COMMAND_IFTYPE.USER_PLAYER_DODGE_COUNT:
			// Writes the target into the static maxCount of parts_Count_Label on every check.
			parts_Count_Label.maxCount = (int)if_value;
			count = PlayerCharacter.LocalPlayer.DodgeCount;
			return count >= if_value;
		case COMMAND_IFTYPE.USER_PLAYER_ATTACK_SEQUENCE:
			count = PlayerCharacter.LocalPlayer._FullAttackSequenceCount;
			return count >= if_value;
		case COMMAND_IFTYPE.USER_PLAYER_STATE_NAME:
			if (PlayerCharacter.LocalPlayer._PlayerEvents.currentChildMachine != null)
			{
				if (PlayerCharacter.LocalPlayer._PlayerEvents.currentChildMachine.enabledState.stateName == if_value_string)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		case COMMAND_IFTYPE.USER_PLAYER_STATE_NAME_OUT:
			if (PlayerCharacter.LocalPlayer._PlayerEvents.currentChildMachine != null)
			{
				if (PlayerCharacter.LocalPlayer._PlayerEvents.currentChildMachine.enabledState.stateName != if_value_string)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		case COMMAND_IFTYPE.USER_PLAYER_WEAPON_MAIN_OR_SUB:
			if(PlayerCharacter.LocalPlayer != null)
			{
				if( if_value == 0f )
				{
					if ( PlayerCharacter.LocalPlayer._PlayerEvents._isMainEquiped == true )
					{
						return true;
					}
					else
					{
						return false;
					}
				}
				else
				{
					if ( PlayerCharacter.LocalPlayer._PlayerEvents._isMainEquiped == false )
					{
						return true;
					}
					else
					{
						return false;
					}
				}

			}
			else
			{
				return false;
			}
		case COMMAND_IFTYPE.BUTTON_PUSH_MAIN_ATTACK:
			if (SingletonMonoBehaviour<BattleInput>.instance.pressed(ButtonType.mainAtk) == true)
			{
				return true;
			}
			else
			{
				return false;
			}
		case COMMAND_IFTYPE.BUTTON_PUSH_SUB_ATTACK:
			if (SingletonMonoBehaviour<BattleInput>.instance.pressed(ButtonType.subAtk) == true)
			{
				return true;
			}
			else
			{
				return false;
			}
		case COMMAND_IFTYPE.BUTTON_PUSH_SKILL:
			if (SingletonMonoBehaviour<BattleInput>.instance.pressed(ButtonType.skill) == true)
			{
				return true;
			}
			else
			{
				return false;
			}
		case COMMAND_IFTYPE.USER_PLAYER_ATTACK_HIT:
			// count rises by at most one per check, so a combo that jumps from 0 to 3 takes three
			// checks to catch up.
			if( SingletonMonoBehaviour<ComboLabel>.instance.ComboCount > count )
			{//上昇したのを検知
				count++;
			}
			// Example with if_value 5: two hits raise count to 2, the combo drops to 0 so
			// oldComboCount becomes 2 and count resets, then three more hits bring the total to 5.
			if( SingletonMonoBehaviour<ComboLabel>.instance.ComboCount == 0 )
			{//攻撃が途中で切れた場合、
				oldComboCount += (int)count;
				count = 0f;
			}
			if( oldComboCount + (int)count >= (int)if_value )
				 return true;
			else return false;
		}

		// NONE and any type without a case reach this line and pass.
		return true;
	}

	public override void OnFinish()
	{
		base.OnFinish();

		switch(ifType)
		{
		case COMMAND_IFTYPE.USER_PLAYER_DODGE_COUNT:
			PlayerCharacter.LocalPlayer.DodgeCount = 0;
			break;
		}
	}
}
