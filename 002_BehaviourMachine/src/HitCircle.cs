/*
 * Edit-mode component whose HitCheck returns false for every position.
 */
using UnityEngine;

public class HitCircle : ExecInEdit {

	public bool HitCheck(Vector3 aPos){
		return false;
	}

	void OnDrawGizmos(){
	}
}
