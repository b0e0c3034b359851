/*
 * Configures a TutorialPlayerStatusLock on the active scene manager's GameObject and creates the
 * lock if it is absent. Each lock flag makes the lock record the player's current value, and
 * CurrentWeaponChain_LockCount can replace the recorded chain count. While any lock is on, the
 * lock's LockCheck is registered as this command's end callback; turning every lock off
 * unregisters it.
 */
using UnityEngine;

public class TutorialCommand_SetLockPlayerStatus : TutorialCommandCompornent
{
	public bool isFinishAttack;
	/// <summary>
	/// A flag despite its name: true locks the weapon chain count.
	/// </summary>
	public bool CurrentWeaponChainCount;
	/// <summary>
	/// 255 keeps the count recorded from the player; any other value becomes the locked count.
	/// </summary>
	public int CurrentWeaponChain_LockCount = 255;

	public bool isLock
	{
		get
		{
			return isFinishAttack || CurrentWeaponChainCount;	
		}
	}

	public override bool OnInit()
	{
		GameObject GO;

		// The tutorial scene manager is preferred; the scenario scene manager is used only when it
		// has no instance.
		if(SingletonMonoBehaviour<TutorialSceneManager>.instance != null){
			GO = SingletonMonoBehaviour<TutorialSceneManager>.instance.gameObject;
		}else{
			GO = SingletonMonoBehaviour<ScenarioSceneManager>.instance.gameObject;
		}

		TutorialPlayerStatusLock lockComp = GO.GetComponent<TutorialPlayerStatusLock>();

		if(lockComp == null){
			lockComp = GO.AddComponent<TutorialPlayerStatusLock>();
		}

		// These setters record the player's current values, so they must run before the manual
		// count below, which overwrites the recorded chain count.
		lockComp.IsFinishAttack = isFinishAttack;
		lockComp.IsCurrentWeaponChainCount = CurrentWeaponChainCount;

		if(CurrentWeaponChainCount){
			if(CurrentWeaponChain_LockCount != 255){
				lockComp.SetManualCurrentWeaponChainCountLock(CurrentWeaponChain_LockCount);
			}
		}

		if( isLock ){
			// Checking first keeps LockCheck from being registered twice when this command runs
			// again.
			if(!CheckMethodEndCallBack(lockComp.LockCheck)){
				SetEndCallback(lockComp.LockCheck);
			}
		}else{
			if(CheckMethodEndCallBack(lockComp.LockCheck)){
				RemoveEndCallBack(lockComp.LockCheck);
			}
		}

		return true;	
	}

	public override bool OnRun()
	{
		return true;
	}

	public override void OnFinish(){
		base.OnFinish();
	}
}
