/*
 * Hides its GameObject as soon as Unity first starts the component.
 */
using UnityEngine;

public class DeactivateOnStart : MonoBehaviour {
	void Start () {
		gameObject.SetActive (false);
	}
}
