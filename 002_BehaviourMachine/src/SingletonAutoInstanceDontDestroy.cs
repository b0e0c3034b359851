/*
 * Runs the base Awake first and then marks the object persistent. CheckInstance keeps the
 * registered instance. When a second one appears, it logs an error and destroys either this
 * newcomer (persistent mode) or the existing instance.
 */
using UnityEngine;

public class SingletonAutoInstanceDontDestroy<T> : SingletonAutoInstance<T> where T : SingletonAutoInstance<T> {

	[HideInInspector]
	public	bool _DontDestroyOnLoad	= true;

	protected override void Awake() {
		// The base Awake runs before DontDestroyOnLoad here, the reverse of SingletonDontDestroy.
		base.Awake();
		if ( _DontDestroyOnLoad )
		{
			// シーン遷移でDestroyされなくなる
			DontDestroyOnLoad( gameObject );
		}
	}


	protected override bool CheckInstance() {
		if (this == instance )
		{
			return true;
		}
		// In persistent mode the newcomer is removed, so the earlier object keeps its state across
		// scenes.
		if ( _DontDestroyOnLoad )
		{
			if ( _DestroyImmediate )
			{
Debug.LogError( "DestroyImmediate(gameObject) : " + gameObject.name );
				gameObject.Log( "DestroyImmediate" );
				_Destroyed = true;
				DestroyImmediate( gameObject );
			}
			else
			{
Debug.LogError( "Destroy(gameObject) : " + gameObject.name );
				gameObject.Log( "Destroy" );
				_Destroyed = true;
				Destroy( gameObject );
			}
		}
		else
		{
			if ( _DestroyImmediate )
			{
Debug.LogError( "DestroyImmediate(instance.gameObject) : " + instance.gameObject.name );
				gameObject.Log( "DestroyImmediate" );
				_Destroyed = true;
				DestroyImmediate( instance.gameObject );
			}
			else
			{
Debug.LogError( "Destroy(instance.gameObject) : " + instance.gameObject.name );
				gameObject.Log( "Destroy" );
				_Destroyed = true;
				Destroy( instance.gameObject );
			}
		}
		return false;
	}

}
