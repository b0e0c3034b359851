#define _DEBUGLOGFATAL

using UnityEngine;


public class SingletonExecInEditNoUpdateDontDestory<T>
                        : SingletonExecInEditNoUpdate<T>
                        where T : SingletonExecInEditNoUpdate<T>
{
	[HideInInspector()]
	public bool _DontDestroyOnLoad=true;
	
	
	protected override void AwakeRun()
	{
		if (this._DontDestroyOnLoad)
			GameObject.DontDestroyOnLoad(this.gameObject);
		base.AwakeRun();
	}
	
	
	protected override bool CheckInstance()
	{
		if (this == SingletonExecInEditNoUpdate<T>.instance)
			return (true);

		if (this._DontDestroyOnLoad)
		{
			#if _DEBUGLOGFATAL
			if (this._DestroyImmediate)
			{
				Debug.LogError("DestroyImmediate(gameObject) : " + gameObject.name);
				this.gameObject.Log("DestroyImmediate");
				this._Destroyed=true;
				DestroyImmediate(this.gameObject);
			}
			else
			{
				Debug.LogError("Destroy(gameObject) : " + gameObject.name);
				this.gameObject.Log("Destroy");
				this._Destroyed=true;
				Destroy(this.gameObject);
			}
			#else
			if (this._DestroyImmediate)
			{
				this._Destroyed=true;
				DestroyImmediate(this.gameObject);
			}
			else
			{
				this._Destroyed=true;
				Destroy(this.gameObject);
			}
			#endif
		}
		else if (this._DestroyImmediate)
		{
			#if _DEBUGLOGFATAL
			Debug.LogError("DestroyImmediate(instance.gameObject) : " + SingletonExecInEditNoUpdate<T>.instance.gameObject.name);
			this.gameObject.Log("DestroyImmediate");
			this._Destroyed=true;
			DestroyImmediate(SingletonExecInEditNoUpdate<T>.instance.gameObject);
			
			#else
			this._Destroyed=true;
			DestroyImmediate(SingletonExecInEditNoUpdate<T>.instance.gameObject);
			#endif
		}
		else
		{
			#if _DEBUGLOGFATAL
			Debug.LogError("Destroy(instance.gameObject) : " + SingletonExecInEditNoUpdate<T>.instance.gameObject.name);
			this.gameObject.Log("Destroy");
			this._Destroyed=true;
			Destroy(SingletonExecInEditNoUpdate<T>.instance.gameObject);
			
			#else
			this._Destroyed=true;
			Destroy(SingletonExecInEditNoUpdate<T>.instance.gameObject);
			#endif
		}
		return (false);
	}
}
