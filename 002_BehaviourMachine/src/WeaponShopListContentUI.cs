/*
 * One cell of the weapon shop list. SetData stores the TUserEquip, shows its 128 icon and scales
 * the cell to 0.9. ChangeSelection sets the highlight sprite and _Selected together, and Awake
 * hides that sprite when it is assigned.
 */
using UnityEngine;

public class WeaponShopListContentUI : MonoBehaviour
{
  #region プロパティ
  public UITexture _EquipImage;
  public UISprite _BgImageSp;
  public UISprite _FrameSp;
  public UISprite _SelectionSp;
  public TUserEquip _EquipUserData;

  public bool _Selected = false;
  #endregion

  void Awake()
  {
    if(_SelectionSp != null)
    {
      _SelectionSp.enabled = false;
    }
  }

  /// <summary>
  /// データのセット
  /// </summary>
  public void SetData(TUserEquip data)
  {
    _EquipUserData = data;
    _EquipImage.mainTexture = data.LoadIconImage128();
    transform.localScale = Vector3.one * 0.9f;
  }

  public void ChangeSelection(bool flag)
  {
    _SelectionSp.enabled = flag;
    _Selected = flag;
  }
}
