using UnityEngine;

public class ExecInEditNoUpdate : ExecInEditBase {
	/// <summary>
	/// LateUpdateBoth runs before LateUpdateRun (play mode) or LateUpdateEdit (editor) every frame.
	/// </summary>
	void LateUpdate(){
		LateUpdateBoth ();
		if (Application.isPlaying) LateUpdateRun (); else LateUpdateEdit ();
	}
	protected virtual void LateUpdateRun(){
		
	}
	protected virtual void LateUpdateEdit(){
		
	}
	protected virtual void LateUpdateBoth(){
		
	}
}
