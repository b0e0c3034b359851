/*
 * Shows a guide area on the tutorial panel at init. The command can anchor the area to a scene
 * object registered under instanceKey, or place it by position alone.
 */
using UnityEngine;

public class TutorialCommand_SetGuideArea : TutorialCommandCompornent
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
				// World position is divided by the UI root's x scale, so x = 2.4 with a scale of
				// 0.004 gives 600. Assigning the Vector3 result to a Vector2 drops z.
				summingPos = script.transform.position / UIRootScale.scale.x;
				// The found object is stored in the field, so it remains the target on later inits
				// even if a later lookup fails.
				target = script.gameObject;
			}
		}
		// With a target, position is passed as given along with the target; without one, position
		// is added to summingPos.
		SingletonMonoBehaviour<Panel_Tutorial>.instance.SetGuideArea(type, target == null ? summingPos + position : position, size, target, isUI);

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
