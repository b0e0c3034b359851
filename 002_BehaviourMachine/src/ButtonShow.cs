using UnityEngine;


/// <summary>
/// Hides itself on start; its fields and OnClick are not used here.
/// </summary>
public class ButtonShow : MonoBehaviour {
	public GameObject btns;
	public GameObject HateObj;
	// Use this for initialization
	void Start () {
	

		this.gameObject.SetActive(false);
	}

	// Update is called once per frame
	void Update () {
	
	}
	public void OnClick()
	{
	}
}
