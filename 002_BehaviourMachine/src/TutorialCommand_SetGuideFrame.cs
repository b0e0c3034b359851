/*
 * Shows a guide frame on the tutorial panel at init. Its target is either an assigned GameObject
 * or a scene object found under instanceKey.
 */
using UnityEngine;

public class TutorialCommand_SetGuideFrame : TutorialCommandCompornent
{
	public TUTORIAL_PANEL_POSITIONTYPE type;
	public Vector2 position;
	public Vector2 size;
	public GameObject target = null;
	public bool useInstanceDictionary = false;
	public string instanceKey = "";
 	public bool isUI = false;

	public override bool OnInit(){
		// Stays zero unless the lookup below finds a component.
		Vector2 summingPos = Vector3.zero;
		
		if(useInstanceDictionary){
			MonoBehaviour script = SingletonMonoBehaviour<TutorialSceneManager>.instance.GetInstanceDictionary< MonoBehaviour >(instanceKey);
			if(script != null){
				// Divides the world position by the UI root's x scale, so 0.8 at a scale of 0.004
				// gives 200. z is dropped.
				summingPos = script.transform.position / UIRootScale.scale.x;
				// Kept in the field, so this target survives into later inits even when a later
				// lookup returns null.
				target = script.gameObject;
			}
		}
		// A non-null target sends position as given; a null one sends summingPos + position.
		SingletonMonoBehaviour<Panel_Tutorial>.instance.SetGuideFrame(type, target == null ?  summingPos + position : position, size, target, isUI);
		return true;
	}

	public override bool OnRun()
	{
		return true;
	}

	public override void OnFinish(){
		base.OnFinish();
	}
}
