/*
 * After a 0.1-second wait, spawns the GameCoreRoot prefab from Resources unless a root already
 * exists, then destroys this GameObject either way.
 */
using UnityEngine;

public class GameCoreInstantiator : MonoBehaviour
{
	#region	instance

	protected static GameObject _instance;

	#endregion
	
	#region	LifeCycle
	
	private void Start()
	{
		this.WaitThenCallbackRoutine(0.1f, () =>
       {
			if (SingletonExecInEditNoUpdate<GameCoreRoot>.instance == null && _instance == null) {
				_instance = (GameObject)GameObject.Instantiate(Resources.Load("GameCoreRoot"));
			}
           
			Destroy(this.gameObject);            
       });
	}
	
	#endregion
}
