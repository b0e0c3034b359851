/*
 * Writes a material's name and about text into two labels fetched by key.
 */
using UnityEngine;

public class parts_material_small_description : parts_popup
{
	private MMaterial	_MMaterial;
	
	//Init
	protected override void OnEnableRun()
	{
		base.OnEnableRun();
	}
	//Close
	protected override void OnClose()
	{
	}
	
	public void SetDescription( MMaterial aMMaterial )
	{
		gameObject.SetActive(true);
		
		_MMaterial = aMMaterial;
		
		// Needs aMMaterial to be non-null and both label keys to be present in _UILabelDic.
		_UILabelDic["lbl_material_name"].text = _MMaterial.name;
		_UILabelDic["lbl_description"].text = _MMaterial.about;
	}
}
