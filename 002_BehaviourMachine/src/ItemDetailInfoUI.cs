/*
 * Fills a detail panel from one shop data row: name, description and about text go to their
 * labels, the price gets a "Gold" suffix, and the icon is loaded by commodity_id.
 */
using UnityEngine;

public class ItemDetailInfoUI : MonoBehaviour 
{
	public UILabel _NameLbl;
	public UILabel _DescriptionLbl;
	public UILabel _PriceLbl;
	public UILabel _AbountLbl;
	public UITexture _Image;

	public void SetData(DataRow data){
		_NameLbl.text = CollectionUtils.GetString(data, "name");
		_DescriptionLbl.text = CollectionUtils.GetString(data, "description");
		_PriceLbl.text = CollectionUtils.GetInt(data, "pay_commodity_num").ToString() + "Gold";
		_AbountLbl.text = CollectionUtils.GetString(data, "about");
		_Image.mainTexture = GetIconAndName.GetIcon(11, CollectionUtils.GetInt(data, "commodity_id"),false);
	}
}
