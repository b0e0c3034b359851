/*
 * Splits Unity's lifecycle callbacks into three virtual hooks each, so subclasses can write
 * play-mode-only, editor-only and shared logic without checking Application.isPlaying themselves.
 * The engine callbacks have no access modifier, so they are private and subclasses cannot override
 * them; they can only override the hooks. Every hook is empty by default, so a subclass overrides
 * just the ones it needs.
 */
using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes Unity call these callbacks outside play mode too; without it most Edit
/// hooks would never fire.
/// </summary>
[ExecuteInEditMode]
public class ExecInEditBase : MonoBehaviour  {
	/// <summary>
	/// Starts false and becomes true on every enable; this class never sets it back to false.
	/// </summary>
	protected bool enabledOnLastFrame = false;
		
	#region BaseKeywordCalls
	/// <summary>
	/// Each engine callback calls its Both hook first, then its Run hook in play mode or its Edit hook
	/// in the editor, so overrides can rely on that order.
	/// </summary>
	void Awake(){
		AwakeBoth ();
		if (Application.isPlaying) AwakeRun (); else AwakeEdit ();
	}
	void OnEnable(){
		// Set before any hook runs, so the enable overrides already see it as true.
		enabledOnLastFrame = true;
		OnEnableBoth ();
		if (Application.isPlaying) OnEnableRun (); else OnEnableEdit ();
	}
	void Start(){
		StartBoth ();
		if (Application.isPlaying) StartRun (); else StartEdit ();
	}
	void OnDisable(){
		OnDisableBoth ();
		if (Application.isPlaying) OnDisableRun (); else OnDisableEdit ();
	}
	void OnDestroy(){
		OnDestroyBoth ();
		if (Application.isPlaying) OnDestroyRun (); else OnDestroyEdit ();
	}
	void OnValidate(){
		OnValidateBoth ();
		if (Application.isPlaying) OnValidateRun (); else OnValidateEdit ();
	}
	void OnApplicationQuit(){
		OnApplicationQuitBoth ();
		if (Application.isPlaying) OnApplicationQuitRun (); else OnApplicationQuitEdit ();
	}
	#endregion
	#region CreatedKeywords
	protected virtual void AwakeRun(){
		
	}
	protected virtual void AwakeEdit(){
		
	}
	protected virtual void AwakeBoth(){
		
	}
	protected virtual void OnEnableRun(){
		
	}
	protected virtual void OnEnableEdit(){
		
	}
	protected virtual void OnEnableBoth(){
		
	}
	protected virtual void StartRun(){
		
	}
	protected virtual void StartEdit(){
		
	}
	protected virtual void StartBoth(){
		
	}
	protected virtual void OnDisableRun(){
		
	}
	protected virtual void OnDisableEdit(){
		
	}
	protected virtual void OnDisableBoth(){
		
	}
	protected virtual void OnDestroyRun(){
		
	}
	protected virtual void OnDestroyEdit(){
		
	}
	protected virtual void OnDestroyBoth(){
		
	}
	protected virtual void OnValidateRun(){
		
	}
	protected virtual void OnValidateEdit(){
		
	}
	protected virtual void OnValidateBoth(){
		
	}
	protected virtual void OnApplicationQuitRun(){
		
	}
	protected virtual void OnApplicationQuitEdit(){
		
	}
	protected virtual void OnApplicationQuitBoth(){
		
	}
	#endregion
}
