/*
 * Fills one reward row in the popup with a commodity's name and its icon with an "x" count label.
 */
using UnityEngine;

public class PopUpRewardItemSet : MonoBehaviour 
{
	public UILabel itemName;
	public parts_all_icon cardIcon;
	
	public void SetItemName(int commodity_type,int commodity_id)
	{
		itemName.text = GetIconAndName.GetItemName(commodity_type,commodity_id);
	}
	
	public void SetItemTexture(int commodity_type,int commodity_id,int commodity_num)
	{
        // cardIcon is replaced by the first parts_all_icon found on this object or its children.
        this.cardIcon = this.GetComponentInChildren<parts_all_icon> () ;
        this.cardIcon.SetCommodity(commodity_type, commodity_id,string.Empty);
        this.cardIcon.SetLabel("x" + commodity_num.ToString());
	}
}
