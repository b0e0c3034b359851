/*
 * Holds one purchasable product's id, price and description and shows them on NGUI labels; Reset
 * writes each assigned label and skips any left unassigned.
 */
using UnityEngine;

public class ChargeItemButton : MonoBehaviour
{
    public string productId;
    public double price;
    public string description;
	
	public UILabel labelName;
	public UILabel labelDescription;
	
	public UILabel labelPrice;
	
	public void Reset ()
	{
		if(labelName != null)
			labelName.text = gameObject.name;
		if(labelPrice != null)
			labelPrice.text = ((int)price).ToString();
		if(labelDescription != null)
			labelDescription.text = description;
	}
	
	public void StartBuy()
	{
		if (GameLibHelper.GetAgeData() == null)
		{
			GameLibHelper.VerifyAgeData(null, null);
			return;
		}
	}
}
