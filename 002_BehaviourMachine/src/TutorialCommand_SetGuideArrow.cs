/*
 * Shows a guide arrow on the tutorial panel at init. The arrow is turned by rotate and can follow
 * a scene object registered under instanceKey.
 */
using UnityEngine;

public class TutorialCommand_SetGuideArrow : TutorialCommandCompornent
{
	public TUTORIAL_PANEL_POSITIONTYPE type;
	public Vector2 position;
	public int rotate = 0;
	public GameObject follow = null;
	public bool useInstanceDictionary = false;
	public string	instanceKey = "";
	public bool isUI = false;

	public override bool OnInit(){
		// Stays zero unless the lookup below finds a component.
		Vector2 summingPos = Vector3.zero;
		
		if(useInstanceDictionary){
			MonoBehaviour script = SingletonMonoBehaviour<TutorialSceneManager>.instance.GetInstanceDictionary<MonoBehaviour>(instanceKey);
			if(script != null){
				// Divides by the UI root's x scale, so x = 1.2 at a scale of 0.004 gives 300. The
				// Vector2 assignment drops z.
				summingPos = script.transform.position / UIRootScale.scale.x;
				// Written to the field, so the found object stays followed on later inits even if
				// a later lookup finds nothing.
				follow = script.gameObject;
			}
		}
		// If follow is set, position goes through unchanged with it; otherwise it is offset by
		// summingPos.
		SingletonMonoBehaviour<Panel_Tutorial>.instance.SetGuideArrow(type, follow == null ? summingPos + position : position, rotate, follow, isUI);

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
