using UnityEngine;

public class ScenarioLoader : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Loads a fixed test scenario scene additively.
	/// </summary>
	public void LoadScinario () {
		SceneManager.LoadAddScenarioScene("TestScenario_00001");
   }
}
