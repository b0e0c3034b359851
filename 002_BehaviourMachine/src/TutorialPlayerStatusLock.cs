using UnityEngine;

/// <summary>
/// Keeps two player values fixed. When a lock is turned on, the lock records the player's current
/// value, and each LockCheck call writes the recorded values back. SetLockPlayerStatus registers
/// LockCheck as an end callback. The player is the first entry of BattleCharacterList.players,
/// taken in Awake.
/// </summary>
public class TutorialPlayerStatusLock : MonoBehaviour
{
	public bool IsFinishAttack
	{
		get
		{
			return finishAttack;	
		}

		set
		{
			finishAttack = value;

			// The value is recorded only on enabling. Setting true again records it anew, and
			// setting false keeps the old value but stops it from being restored.
			if(finishAttack){
				lockThenFinishAttack = lookPlayer._isFinishAttack;
			}

		}
	}

	public bool IsCurrentWeaponChainCount
	{
		get
		{
			return currentWeaponChainCount;	
		}
		
		set
		{
			currentWeaponChainCount = value;

			if(currentWeaponChainCount){
				// The value recorded here can be replaced afterwards by
				// SetManualCurrentWeaponChainCountLock.
				lockThenCurrentWeaponChainCount = lookPlayer._CurrentWeaponChainCount;
			}
			
		}
	}

	private bool finishAttack = false;
	private bool lockThenFinishAttack = false;

	private bool currentWeaponChainCount = false;
	private int lockThenCurrentWeaponChainCount = 0;


	/// <summary>
	/// A new PlayerCharacter is used until Awake finds a player; if the player list is empty it
	/// stays in place.
	/// </summary>
	PlayerCharacter lookPlayer = new PlayerCharacter();

	void Awake(){
		// AddComponent on an active object runs Awake before it returns, so the player is found
		// before the lock setters are called.
		GetPlayerCharacter();
	}

	public void IsFinishAttackLock()
	{
		if(finishAttack){
			lookPlayer._isFinishAttack = lockThenFinishAttack;
		}
	}

	public void IsCurrentWeaponChainCountLock()
	{	
		if(currentWeaponChainCount){
			lookPlayer._CurrentWeaponChainCount = lockThenCurrentWeaponChainCount;
		}
	}

	public void SetManualCurrentWeaponChainCountLock(int lockCount){
		lockThenCurrentWeaponChainCount = lockCount;
	}

	/// <summary>
	/// Each lock is restored only when its flag is on.
	/// </summary>
	public void LockCheck()
	{
		IsFinishAttackLock();
		IsCurrentWeaponChainCountLock();
	}

	private void GetPlayerCharacter()
	{
		if( BattleCharacterList.players.Count != 0){
			lookPlayer = BattleCharacterList.players[0];
		}
	}
}
