/*
 * Shows a sell confirmation for one owned material: its name, the total sale gold, its icon and a
 * coloured sold/owned count.
 */
using UnityEngine;

public class dialog_body_material_sell_confirm : UIParts2 {
	public parts_gold _PartsGold;
	
	public parts_material_icon _PartsMaterialIcon;

	/// <summary>
	/// SetBody uses these part references, so it must run after AwakeRun.
	/// </summary>
	override protected void AwakeRun(){
		base.AwakeRun();
		_PartsGold = GetParts<parts_gold>("parts_gold");
		_PartsMaterialIcon = GetParts<parts_material_icon>("parts_material_icon");
	}

	/// <summary>
	/// Sets the content.
	/// </summary>
	/// <param name="aTUserMaterial">ダイアログで表示させるどうぐデータ</param>
	/// <param name="aCnt">売却個数</param>
	public void SetBody(TUserMaterial aTUserMaterial, int aCnt){
		_UILabelDic["lbl_name"].text = aTUserMaterial.Material.name;
		
		// The total is unit gold times count; for example, 30 gold each with 4 sold shows 120.
		_PartsGold.SetGold("売却額" , aTUserMaterial.Material.gold * aCnt);
		
		_PartsMaterialIcon.SetMMaterial(aTUserMaterial.Material);
		
		// NGUI colour tags produce text like [hex]4 [ffffff]/ 10: the sold count in the town UI
		// highlight colour, then the owned total in white.
		string resultString = "[" + ColorExtension.ToHex(SingletonMonoBehaviour<TownUIManager>.instance._ColorChange) + "]" + aCnt.ToString() + " [ffffff]/ " + aTUserMaterial.num.ToString();

		_PartsMaterialIcon.SetLabel(resultString);
	}
}
