/*
 * Shows a header message on the tutorial panel at init. The panel receives the text in D_message
 * at messageSize, default 32, and it can follow an object registered under instanceKey.
 */
using UnityEngine;

public class TutorialCommand_SetGuideHeader : TutorialCommandCompornent
{
	public TUTORIAL_PANEL_POSITIONTYPE type;
	public Vector2 position;
	public int messageId;
	public string D_message;
	public int messageSize = 32;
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
				// Divides by the UI root's x scale, so x = 1.6 at a scale of 0.004 gives 400. z is
				// dropped.
				summingPos = script.transform.position / UIRootScale.scale.x;
				// Kept in the field, so later inits still follow this object even if their lookup
				// fails.
				follow = script.gameObject;
			}
		}
		// D_message is the text shown. Position goes through unchanged when follow is set;
		// otherwise summingPos is added.
		SingletonMonoBehaviour<Panel_Tutorial>.instance.SetGuideHeader(type, follow == null ? summingPos + position : position, D_message, messageSize, follow, isUI);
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
