/*
 * Shows a guide pointer on the tutorial panel at init. The pointer is placed by position,
 * optionally offset from an object registered under instanceKey.
 */
using UnityEngine;

public class TutorialCommand_SetGuidePointer : TutorialCommandCompornent
{
	public TUTORIAL_PANEL_POSITIONTYPE type;
	public Vector2 position;
	public int rotate = 0;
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
				// Unlike the other guide commands, the lookup only supplies an offset and leaves
				// follow unchanged. An unset follow therefore places the pointer at the found
				// object's scaled position plus position.
				summingPos = script.transform.position / UIRootScale.scale.x;
			}
		}
		// With follow = null and a found object at x = 2.0, scale 0.005, and position.x = 20, the
		// pointer x becomes 420.
		SingletonMonoBehaviour<Panel_Tutorial>.instance.SetGuidePointer(type, follow == null ? summingPos + position : position, follow, isUI);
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
