/*
 * Shows guide text on the tutorial panel at init. The panel receives D_message and, optionally, an
 * object to follow, taken from the tutorial scene's instance dictionary under instanceKey.
 */
using UnityEngine;

public class TutorialCommand_SetGuideText : TutorialCommandCompornent
{
	public TUTORIAL_PANEL_POSITIONTYPE type;
	public Vector2 position;
	public int messageId;
	public string D_message;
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
				// Divides the world position by the UI root's x scale: 2.4 at a scale of 0.004
				// gives 600. z is dropped.
				summingPos = script.transform.position / UIRootScale.scale.x;
				// Stays in the field, so the text keeps following this object on later inits even
				// if their lookup fails.
				follow = script.gameObject;
			}
		}
		// Position is used as given with a follow object; without one, summingPos is added.
		SingletonMonoBehaviour<Panel_Tutorial>.instance.SetGuideText(type, follow == null ? summingPos + position : position, D_message, follow, isUI);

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
