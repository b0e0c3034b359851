/*
 * Fills one shop list row from a product row: it keeps the row in ItemData, shows the name and the
 * price with a " G" suffix, and loads the icon by commodity_id.
 */
using UnityEngine;

public class ItemShopListContentUI : MonoBehaviour
{
    public UILabel _item_name_lbl;
    public UILabel _item_price_lbl;
    public UISprite _item_image_sp;
    public UITexture ico;
    public DataRow ItemData;

	public void SetData(DataRow data){
        ItemData = data;
		_item_name_lbl.text = CollectionUtils.GetString(data, "name");
		_item_price_lbl.text = CollectionUtils.GetString(data, "pay_commodity_num") + " G";
		ico.mainTexture = GetIconAndName.GetIcon (11, CollectionUtils.GetInt(data, "commodity_id"), false);
	}
}
