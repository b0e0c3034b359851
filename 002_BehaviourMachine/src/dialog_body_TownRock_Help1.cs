using UnityEngine;

/// <summary>
/// Start and Update are empty, so the component adds no behaviour of its own.
/// </summary>
public class dialog_body_TownRock_Help1 : MonoBehaviour
{

	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
}
