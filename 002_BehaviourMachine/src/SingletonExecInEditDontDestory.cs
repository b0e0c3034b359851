/*
 * The same duplicate-instance rules as SingletonDontDestroy, hooked into AwakeRun instead of
 * Awake. Persistence is applied before the base AwakeRun. A second instance destroys itself in
 * persistent mode, or the existing instance otherwise, and every destroy path logs an error first.
 */
using UnityEngine;

public class SingletonExecInEditDontDestory<T> : SingletonExecInEdit<T> where T : SingletonExecInEdit<T> {
	
	[HideInInspector]
	public	bool _DontDestroyOnLoad	= true;

	protected override void AwakeRun() {
		if ( _DontDestroyOnLoad ) 
		{
			// シーン遷移でDestroyされなくなる
			DontDestroyOnLoad( gameObject );
		}
		base.AwakeRun();
	}


	// 他にインスタンスがあるかどうかをチェックし、失敗したらfalse
	protected override bool CheckInstance() {
		if (this == instance )
		{
			return true;
		}
		// _Destroyed is set before each destroy call, so it is already true when DestroyImmediate
		// runs.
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
