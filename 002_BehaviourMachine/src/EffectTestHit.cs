/*
 * Any trigger contact sends a hit message to the EffectSettings object.
 */
using UnityEngine;

public class EffectTestHit : MonoBehaviour {
	private void OnTriggerEnter(Collider other)
	{
		GameObject.Find ("EffectSettings").SendMessage ("OnHit");
	}
}
