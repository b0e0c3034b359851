/*
 * Shows the go-next guide on the tutorial panel at init. The panel receives the direction flag and
 * an optional object to follow, looked up under instanceKey.
 */
using UnityEngine;

public class TutorialCommand_SetGuideGoNext : TutorialCommandCompornent
{
	public TUTORIAL_PANEL_POSITIONTYPE type;
	public Vector2 position;
	public bool direction;
	public GameObject follow = null;
	public bool useInstanceDictionary = false;
	public string instanceKey = "";
	public bool isUI = false;

	public override bool OnInit(){
		// Stays zero unless the lookup below finds a component.
		Vector2 summingPos = Vector3.zero;
		
		if(useInstanceDictionary){
			MonoBehaviour script = SingletonMonoBehaviour<TutorialSceneManager>.instance.GetInstanceDictionary<MonoBehaviour>(instanceKey);
			if(script != null){
				// World position divided by the UI root's x scale: x = 2.0 at a scale of 0.005
				// gives 400. z is dropped.
				summingPos = script.transform.position / UIRootScale.scale.x;
				// Stored in the field, so the object keeps being followed on later inits even if a
				// later lookup fails.
				follow = script.gameObject;
			}
		}
		// Position is passed unchanged when follow is set; otherwise it is added to summingPos.
		SingletonMonoBehaviour<Panel_Tutorial>.instance.SetGuideGoNext(type, follow == null ? summingPos + position : position, direction, follow, isUI);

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
