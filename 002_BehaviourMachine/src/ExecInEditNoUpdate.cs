using UnityEngine;

public class ExecInEditNoUpdate : ExecInEditBase {
	/// <summary>
	/// LateUpdateBoth runs before LateUpdateRun every frame.
	/// </summary>
	void LateUpdate(){
		LateUpdateBoth ();
		LateUpdateRun ();
	}
	protected virtual void LateUpdateRun(){
		
	}
	protected virtual void LateUpdateEdit(){
		
	}
	protected virtual void LateUpdateBoth(){
		
	}
}
