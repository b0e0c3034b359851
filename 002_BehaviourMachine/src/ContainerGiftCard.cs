/*
 * Fills one reward card. The icon part is found by name when the component wakes, and it then
 * shows the commodity. The name and the count go either to the item labels or to the equipment
 * labels, depending on the commodity type. AwakeRun must run before SetContainerGiftCard, because
 * the setter uses the icon reference that AwakeRun stores.
 */
using UnityEngine;

public class ContainerGiftCard : UIParts2
{
	public parts_all_icon _parts_all_icon;
	
	public UILabel equipName;			//装備名称
	public UILabel equipNum;			//装備数量
	public UILabel itemName;			//アイテム名称
	public UILabel itemNum;			//アイテム数量

    protected override void AwakeRun()
    {
        base.AwakeRun();
		
		_parts_all_icon = GetParts<parts_all_icon>("parts_all_icon");
    }
	
    public void		SetContainerGiftCard(int commodity_type, int commodity_id, string commodity_num)
    {
    	_parts_all_icon.SetCommodity(commodity_type, commodity_id);
    	// The exp, gold, gachap and eventp cases do the same thing. Any other type writes to the
    	// equipment labels and activates the equipment name label.
    	switch (commodity_type) {
    		case (int)CommodityType.exp:
				itemName.text = GetIconAndName.GetItemName(commodity_type, commodity_id);
    			// commodity_num is shown exactly as passed in. PanelDialogLoginBonus.SetItem
    			// passes it with an "x" prefix, e.g. "x3".
    			itemNum.text = commodity_num;
    			itemNum.gameObject.SetActive(true);
    			break;
    		case (int)CommodityType.gold:
    			itemName.text = GetIconAndName.GetItemName(commodity_type, commodity_id);
				itemNum.text = commodity_num;
				itemNum.gameObject.SetActive(true);
    			break;
	    	case (int)CommodityType.gachap:
				itemName.text = GetIconAndName.GetItemName(commodity_type, commodity_id);
				itemNum.text = commodity_num;
				itemNum.gameObject.SetActive(true);
	    		break;
    		case (int)CommodityType.eventp:
    			itemName.text = GetIconAndName.GetItemName(commodity_type, commodity_id);
				itemNum.text = commodity_num;
 				itemNum.gameObject.SetActive(true);
    			break;
    		default:
    			equipName.text = GetIconAndName.GetItemName(commodity_type, commodity_id);
				equipNum.text = commodity_num;
    			equipName.gameObject.SetActive(true);
    			break;
 		}
    }
}
