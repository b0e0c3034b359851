using UnityEngine;

/// <summary>
/// Each OnGUI event is forwarded to the Reporter on this same GameObject.
/// </summary>
public class ReporterGUI : MonoBehaviour
{
	private Reporter reporter;

	// Use this for initialization
	void Awake()
	{
		reporter = gameObject.GetComponent<Reporter>();
	}

	// Unity3D GUI
	void OnGUI()
	{
		reporter.OnGUIDraw();
	}
}
