/*
 * Writes an item's name and about text into two labels fetched by key.
 */
using UnityEngine;

public class parts_item_small_description : parts_popup
{
	private MItem	_MItem;

	//Init
	protected override void OnEnableRun()
	{
		base.OnEnableRun();
	}
	//Close
	protected override void OnClose()
	{
	}

	public void SetDescription( MItem aMItem )
	{
		gameObject.SetActive(true);

		_MItem = aMItem;
		
		// Needs aMItem to be non-null and both label keys to be present in _UILabelDic.
		_UILabelDic["lbl_item_name"].text = _MItem.name;
		_UILabelDic["lbl_description"].text = _MItem.about;
	}
}
