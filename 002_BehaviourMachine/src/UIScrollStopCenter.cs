using UnityEngine;

#pragma warning disable 0435 


/// <summary>
/// Has no behaviour; every message method is empty.
/// </summary>
public class UIScrollStopCenter : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Awake()
	{

	}
	
	// Update is called once per frame
	void Update () {
	}

}
