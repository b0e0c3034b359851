/*
 * Shows one reward's icon by putting the texture from GetIconAndName into itemTexture.
 */
using UnityEngine;

public class Panel_ExerciseHall_RewardItem : MonoBehaviour 
{
	public	UITexture itemTexture;
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public void SetItemTexture(int commodityType,int commodityId)
	{
        this.itemTexture.mainTexture = GetIconAndName.GetIcon(commodityType,commodityId,false);
	}
}
