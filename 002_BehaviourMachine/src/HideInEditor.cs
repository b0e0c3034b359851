/*
 * Deactivates its own GameObject as soon as this component becomes enabled.
 */
using UnityEngine;

public class HideInEditor : MonoBehaviour {
		//--------------------
		// MonoBehaviour
		//--------------------
		void OnEnable()
		{
			gameObject.SetActive(false);
		}
}
