using UnityEngine;

public class ExecInEditNoLateUpdate : ExecInEditBase {
	/// <summary>
	/// UpdateBoth runs before UpdateRun every frame.
	/// </summary>
	void Update(){
		UpdateBoth ();
		UpdateRun ();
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
