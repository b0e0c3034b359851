using UnityEngine;

public class ExecInEditNoLateUpdate : ExecInEditBase {
	/// <summary>
	/// UpdateBoth runs before UpdateRun (play mode) or UpdateEdit (editor) every frame.
	/// </summary>
	void Update(){
		UpdateBoth ();
		if (Application.isPlaying) UpdateRun (); else UpdateEdit ();
	}
	protected virtual void UpdateRun(){

	}
	protected virtual void UpdateEdit(){
		
	}
	protected virtual void UpdateBoth(){
		
	}
	protected virtual void OnUpdateFirstRun(){
		
	}
}
