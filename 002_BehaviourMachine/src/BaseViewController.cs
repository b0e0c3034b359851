/*
 * Abstract base for view controllers: it gives empty overridable Unity lifecycle hooks, stores the
 * arguments of a page move, and has a helper that sets one layer over a whole hierarchy.
 */
using UnityEngine;


public abstract class BaseViewController : LordaVik{


	public object[] pageMoveArgs;

	// Use this for initialization
	protected virtual void Awake () {
	}
	
	// Update is called once per frame
	protected virtual void Update () {
	}
	protected virtual void Start(){
	}

	protected virtual void OnEnable(){
	}

	private void PlaySelect(){
	}

	private void PlayCancel() {
	}

	public virtual void SetPageMoveArgs(object[] args){
		pageMoveArgs = args;
	}

	protected void ChangeLayerRecursively(GameObject target, int layer)
	{
		target.layer = layer;
		// This overload returns the target itself and only its active children.
		foreach(Transform n in target.GetComponentsInChildren<Transform>())
		{
			n.gameObject.layer = layer;
		}
	}

}
