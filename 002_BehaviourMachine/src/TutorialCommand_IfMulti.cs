/*
 * Holds a tutorial step until every condition in a list is met in the same check, and can also
 * wait for the player's idle state. OnInit clears each element's success flag and movement
 * baseline. OnRun evaluates the pending elements, stores whether all are met in _conditionFinished
 * and returns false, so completion is reported only on the following call. ConditionElement
 * carries one condition's settings together with its running count, last position and success
 * flag.
 */
using UnityEngine;

/// <summary>
/// This is a struct, so array elements change in place only through _conditionElements[i]; copying
/// one to a local and editing the copy would leave the array unchanged.
/// </summary>
[System.Serializable]
public struct ConditionElement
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
	}

	public COMMAND_IFTYPE ifType;
	public float if_value;
	public GameObject if_value_GameObject;
	public string if_value_string;
	public float count;
	/// <summary>
	/// Backing fields for _diff_p and _isSuccess; being private, they are skipped by Unity's
	/// serialization.
	/// </summary>
	Vector3 _playerDiff;
	bool success;

	public Vector3 _diff_p
	{
		get { return _playerDiff; }
		set { _playerDiff = value; }
	}

	public bool _isSuccess
	{
		get { return success; }
		set { success = value; }
	}
}

public class TutorialCommand_IfMulti : TutorialCommandCompornent
{
	public ConditionElement[] _conditionElements;

	/// <summary>
	/// When set, an idle player state clears every element's success flag on each check, so the
	/// conditions can only complete together while the player is not idle.
	/// </summary>
	public bool _resetConditionIdle;
	private bool _conditionFinished;
	/// <summary>
	/// When set, the step waits after all conditions are met until the player's state name contains
	/// idle.
	/// </summary>
	public bool _nextToIdleAfter;

	public override bool OnInit()
	{
		for (int i = 0; i < _conditionElements.Length; i++)
		{
			switch(_conditionElements[i].ifType)
			{
			case ConditionElement.COMMAND_IFTYPE.USER_PLAYER_MOVE_DIFF:
				_conditionElements[i].count = 0f;
				// Baseline position for the distance condition.
				_conditionElements[i]._diff_p = PlayerCharacter.LocalPlayer.transform.position;
				break;
			}
			_conditionElements[i]._isSuccess = false;
		}
		// An empty list finishes immediately; otherwise OnRun decides.
		if (_conditionElements.Length == 0)
			return true;
		else
			return false;
	}

	public override bool OnRun()
	{
		// A met set of conditions stays latched and nothing is checked again.
		if( _conditionFinished )
		{
			if(_nextToIdleAfter)
			{
				// idle状態の時のみ次へ進む
				return PlayerCharacter.LocalPlayer._fsm.enabledState.stateName.Contains("idle");
			}
			else
			{
				return true;
			}
		}

		int i = 0;
		for (; i < _conditionElements.Length; i++)
		{
			// This runs per element, so the idle reset comes before the skip for elements that are
			// already met.
			if(_resetConditionIdle && PlayerCharacter.LocalPlayer._fsm.enabledState.stateName.Contains("idle") )
			{
				_conditionElements[i]._isSuccess = false;
				continue;
			}

			// Elements that are already met are skipped, so a brief button press or position keeps
			// counting after it ends, unless an idle reset clears it.
			if(_conditionElements[i]._isSuccess)
			{
				continue;
			}

			switch(_conditionElements[i].ifType)
			{
			case ConditionElement.COMMAND_IFTYPE.LOW_ACTIVE_ENEMY:
				if (TutorialBattleStage.instance != null)
				{
					_conditionElements[i].count = TutorialBattleStage.instance.ActiveEnemyCount;
				}
				else
				{
					_conditionElements[i].count = SingletonMonoBehaviour<StageManager>.instance._ActiveEnemyCount;
				}
				// if_value is truncated, so 2.9 becomes 2 and the element passes with at most one
				// active enemy.
				if(_conditionElements[i].count < (int)_conditionElements[i].if_value)
				{
					_conditionElements[i]._isSuccess = true;
				}
				else
				{
					_conditionElements[i]._isSuccess = false;
				}
				break;
			case ConditionElement.COMMAND_IFTYPE.USER_PLAYER_NEAR_OBJECT:
				Vector3 pos = _conditionElements[i].if_value_GameObject.transform.position;
				// With no local player, this element keeps its previous flag.
				if(PlayerCharacter.LocalPlayer != null)
				{
					if (PlayerCharacter.LocalPlayer.dontMove)
					{
						_conditionElements[i]._isSuccess = false;
					}
					else
					{
						_conditionElements[i].count = Vector2.Distance(pos, PlayerCharacter.LocalPlayer.transform.position);

						if (_conditionElements[i].count < _conditionElements[i].if_value)
						{
							_conditionElements[i]._isSuccess = true;
						}
						else
						{
							_conditionElements[i]._isSuccess = false;
						}
					}
				}
				break;
			case ConditionElement.COMMAND_IFTYPE.USER_PLAYER_MOVE_DIFF:
				Vector3 next_p = PlayerCharacter.LocalPlayer.transform.position;
				// Accumulates planar distance since the last check; the Vector2 conversion drops
				// z.
				_conditionElements[i].count += Vector2.Distance(next_p,_conditionElements[i]._diff_p);
				_conditionElements[i]._diff_p = next_p;
				if (_conditionElements[i].count > _conditionElements[i].if_value)
				{
					_conditionElements[i]._isSuccess = true;
				}
				else
				{
					_conditionElements[i]._isSuccess = false;
				}
				break;
			case ConditionElement.COMMAND_IFTYPE.USER_PLAYER_DODGE_COUNT:
				// Writes the target into the static maxCount of parts_Count_Label on each check.
				parts_Count_Label.maxCount = (int)_conditionElements[i].if_value;
				_conditionElements[i].count = PlayerCharacter.LocalPlayer.DodgeCount;
				if (_conditionElements[i].count >= _conditionElements[i].if_value)
				{
					_conditionElements[i]._isSuccess = true;
				}
				else
				{
					_conditionElements[i]._isSuccess = false;
				}
				break;
			case ConditionElement.COMMAND_IFTYPE.USER_PLAYER_ATTACK_SEQUENCE:
				_conditionElements[i].count = PlayerCharacter.LocalPlayer._FullAttackSequenceCount;
				if (_conditionElements[i].count >= _conditionElements[i].if_value)
				{
					_conditionElements[i]._isSuccess = true;
				}
				else
				{
					_conditionElements[i]._isSuccess = false;
				}
				break;
			case ConditionElement.COMMAND_IFTYPE.USER_PLAYER_STATE_NAME:
				if(PlayerCharacter.LocalPlayer._PlayerEvents.currentChildMachine != null)
				{
					if(PlayerCharacter.LocalPlayer._PlayerEvents.currentChildMachine.enabledState.stateName == _conditionElements[i].if_value_string)
					{
						_conditionElements[i]._isSuccess = true;
					}
					else
					{
						_conditionElements[i]._isSuccess = false;
					}
				}
				else
				{
					_conditionElements[i]._isSuccess = false;
				}
				break;
			case ConditionElement.COMMAND_IFTYPE.USER_PLAYER_WEAPON_MAIN_OR_SUB:
				if(PlayerCharacter.LocalPlayer != null)
				{
					// An if_value of 0 waits for the main weapon; any other value waits for the
					// sub weapon.
					if( _conditionElements[i].if_value == 0f )
					{
						if ( PlayerCharacter.LocalPlayer._PlayerEvents._isMainEquiped == true )
						{
							_conditionElements[i]._isSuccess = true;
						}
					else
					{
						_conditionElements[i]._isSuccess = false;
					}
				}
				else
				{
					if ( PlayerCharacter.LocalPlayer._PlayerEvents._isMainEquiped == false )
						{
							_conditionElements[i]._isSuccess = true;
						}
					else
					{
						_conditionElements[i]._isSuccess = false;
					}
				}
				
				}
				else
				{
					_conditionElements[i]._isSuccess = false;
				}
				break;
			case ConditionElement.COMMAND_IFTYPE.BUTTON_PUSH_MAIN_ATTACK:
				if (SingletonMonoBehaviour<BattleInput>.instance.pressed(ButtonType.mainAtk) == true)
				{
					_conditionElements[i]._isSuccess = true;
				}
				else
				{
					_conditionElements[i]._isSuccess = false;
				}
				break;
			case ConditionElement.COMMAND_IFTYPE.BUTTON_PUSH_SUB_ATTACK:
				if (SingletonMonoBehaviour<BattleInput>.instance.pressed(ButtonType.subAtk) == true)
				{
					_conditionElements[i]._isSuccess = true;
				}
				else
				{
					_conditionElements[i]._isSuccess = false;
				}
				break;
			case ConditionElement.COMMAND_IFTYPE.BUTTON_PUSH_SKILL:
				if (SingletonMonoBehaviour<BattleInput>.instance.pressed(ButtonType.skill) == true)
				{
					_conditionElements[i]._isSuccess = true;
				}
				else
				{
					_conditionElements[i]._isSuccess = false;
				}
				break;
			}
		}
		// Stops at the first unmet element, so reaching the end means all elements are met.
		for (i = 0; i < _conditionElements.Length; i++)
		{
			if (_conditionElements[i]._isSuccess == false)
			{
				break;
			}
		}
		if (i < _conditionElements.Length)
		{
			_conditionFinished = false;
		}
		else
		{
			_conditionFinished = true;
		}

		// This path returns false even when all conditions are met; the next call sees the latched
		// flag.
		return false;
	}

	public override void OnFinish()
	{
		base.OnFinish();

		for (int i = 0; i < _conditionElements.Length; i++)
		{
			switch(_conditionElements[i].ifType)
			{
			// Dodge conditions reset the player's dodge counter once the step ends.
			case ConditionElement.COMMAND_IFTYPE.USER_PLAYER_DODGE_COUNT:
				PlayerCharacter.LocalPlayer.DodgeCount = 0;
				break;
			}
		}
	}
}
