/*
 * Fills the sell panel for one material: the price is its unit gold times the count (gold 30 and
 * count 4 show 120), along with its name and icon.
 */
using UnityEngine;

public class parts_material_sell_left : UIParts2
{
  public parts_gold _PartsGold;

  protected override void AwakeRun()
  {
    base.AwakeRun();
    this._PartsGold = this.GetParts<parts_gold>("parts_gold");
  }

  public void SetSell(MMaterial aMMaterial, int aCnt)
  {
    this._PartsGold.SetGold("売却額", aMMaterial.gold * aCnt);
    this._UILabelDic["lbl_material_name"].text = aMMaterial.name;
    this._UITextureDic["tex_material_icon"].mainTexture = (Texture) aMMaterial.LoadIconImage256();
  }
}
