/*
 * Marks the object persistent before the base Awake runs. When CheckInstance finds this is not the
 * registered instance, it destroys either this object or the existing one, depending on
 * _DontDestroyOnLoad and _DestroyImmediate, and returns false.
 */
using UnityEngine;

public class SingletonDontDestroy<T> : SingletonMonoBehaviour<T> where T : SingletonMonoBehaviour<T> {
	
	[HideInInspector]
	public	bool _DontDestroyOnLoad	= true;

	protected override void Awake() {
		if ( _DontDestroyOnLoad ) 
		{
			// シーン遷移でDestroyされなくなる
			DontDestroyOnLoad( gameObject );
		}
		base.Awake();
	}


	// 他にインスタンスがあるかどうかをチェックし、失敗したらfalse
	protected override bool CheckInstance() {
		if (this == instance )
		{
			return true;
		}
		// Persistent mode removes the newcomer without logging an error. Only the branch that
		// removes the existing instance logs one.
		if ( _DontDestroyOnLoad )
		{
			if ( _DestroyImmediate )
			{
				gameObject.Log( "DestroyImmediate" );
				_Destroyed = true;
				DestroyImmediate( gameObject );
			}
			else
			{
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
