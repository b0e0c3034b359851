/*
 * Sends an attack message to the object named EffectSettings when clicked.
 */
using UnityEngine;

public class EffectTestButton : MonoBehaviour {
	public void OnClick()
	{
		GameObject.Find ("EffectSettings").SendMessage("OnAtkButton");
	}
}
