/*
 * Shows one drawn equipment in a result list. A null equipment hides the whole cell; otherwise the
 * cell is re-enabled, shows the 128px icon for the user's gender setting, hides the new badge and
 * sets the type sprite.
 */
using UnityEngine;

public class GachaResultCell : MonoBehaviour {

    public UITexture _Image;
    public UISprite _FrameSp;
    public UISprite _NewSp;
    public UISprite _EquipTypeSp;
    public MEquip _EquipData;

    public void SetData(MEquip equip)
    {
        if (equip == null)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        _EquipData = equip;
        SetEquipType(equip.GetEquipType());
        _NewSp.enabled = false;
        _Image.mainTexture = equip.LoadIconImage128(UserDataManager.isMan);
        // This runs after SetEquipType, so the final type sprite is the name supplied by the
        // equipment itself.
        _EquipTypeSp.spriteName = equip.GetEquipTypeSpName120();
    }
    
    /// <summary>
    /// Only the five weapon types are mapped; any other type leaves the sprite unchanged.
    /// </summary>
    void SetEquipType(EquipType type)
    {
        switch (type)
        {
            case EquipType.SWORD:
                _EquipTypeSp.spriteName = "120px_card_type_icon_01";
                break;
            case EquipType.HAMMER:
                _EquipTypeSp.spriteName = "120px_card_type_icon_03";
                break;
            case EquipType.WAND:
                _EquipTypeSp.spriteName = "120px_card_type_icon_04";
                break;
            case EquipType.LANCE:
                _EquipTypeSp.spriteName = "120px_card_type_icon_05";
                break;
            case EquipType.KNUCKLE:
                _EquipTypeSp.spriteName = "120px_card_type_icon_06";
                break;
        }
    }
}
