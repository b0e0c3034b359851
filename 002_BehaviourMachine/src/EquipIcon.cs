/*
 * Builds an equipment icon from its fields: texture by id, background and frame by rarity, type
 * sprite, power and exp badges and a count label. Reset applies every field at once, and
 * SetItemData copies id, rarity and count from an ItemData before calling it. A zero id or count
 * hides the icon parts through SetNone instead.
 */
using UnityEngine;


public class EquipIcon : MonoBehaviour {
  public UITexture  equipImage;
  public UISprite   equipTypeIcon;
  public UISprite   BaseSprite;
  public UISprite   FrameSprite;
  public GameObject PowUpIcon;
  public GameObject ExpUpIcon;
  public UILabel    valueLabel;

  public ItemData itemData;

  public int equipId = 1;
  public int rarety = 1;
  public int value = 1;
  
  public bool powUp;
  public bool expUp;
  
  public enum EQUIPTYPE {
     SWORD
    ,HAMMER
    ,CROW
    ,ROD
    ,SPEAR
    ,ARMOR
  }
  public EQUIPTYPE equipType;

  /// <summary>
  /// Plain holder of id, rarity and count; only these three fields reach the icon.
  /// </summary>
  public class ItemData
  {
    public int id;
    public int rarity;
    public int value;
    
    public ItemData(int id,int rarity,int value)
    {
        this.id = id;
        this.rarity = rarity;//ラリティ
        this.value = value; //個数
    }
  }
  
  public class ItemObject : MonoBehaviour
  {
    public ItemObject(ItemData itemData) {
      item = itemData;
    }
    
    public ItemData item;
  }
  public void Awake() {
    Reset();
  }

  public void Reset()
  {
    // Either value at zero means an empty slot.
    if (equipId == 0 || value == 0)
    {
        SetNone();
    }
    else
    {
        equipImage.gameObject.SetActive(true);
        FrameSprite.gameObject.SetActive(true);
        BaseSprite.gameObject.SetActive(true);
        equipTypeIcon.gameObject.SetActive(true);
        // The badges are switched on here, then SetPowUp and SetExpUp set each one from its flag.
        PowUpIcon.SetActive(true);
        ExpUpIcon.SetActive(true);

        SetEquipId(equipId);
        SetRarety(rarety);
        SetEquipType(equipType);
        SetPowUp(powUp);
        SetExpUp(expUp);

        SetItemValue(value);
    }
  }

  public void SetItemData(ItemData item)
  {
   	// equipType, powUp and expUp are not in ItemData, so they keep their current values.
   	itemData = item;
    
    equipId = item.id;
    rarety  = item.rarity;
    value   = item.value;
    
    
    Reset();
  }

  public void SetNone()
  {
    equipId = 0;
    SetItemValue(0);
    
    equipImage.gameObject.SetActive(false);
    FrameSprite.gameObject.SetActive(false);
    BaseSprite.gameObject.SetActive(false);
    equipTypeIcon.gameObject.SetActive(false);
    PowUpIcon.SetActive(false);
    ExpUpIcon.SetActive(false);
  }

  public void SetEquipId(int value) {
    equipId = value;
    // The id is padded to eight digits: id 42 loads Equip_icon/128px/00000042_test_128.
    equipImage.mainTexture = Resources.Load<Texture>("Equip_icon/128px/" + equipId.ToString("D8") + "_test_128");
  }

  public void SetPowUp(bool value) {
    powUp = value;
    PowUpIcon.SetActive(powUp);
  }

  public void SetExpUp(bool value) {
    expUp = value;
    ExpUpIcon.SetActive(expUp);
  }

  public void SetRarety(int rarety) {
    // Rarity is padded to two digits: rarity 3 gives 120px_rare03_bg and 120px_rare03_frame.
    BaseSprite.spriteName  = "120px_rare" + rarety.ToString("D2") + "_bg";
    FrameSprite.spriteName = "120px_rare" + rarety.ToString("D2") + "_frame";
  }

  public void SetEquipType(EQUIPTYPE type) {
    // Sprite numbers don't follow the enum order: CROW uses 06 and HAMMER uses 03.
    switch(type)
    {
        case EQUIPTYPE.SWORD:equipTypeIcon.spriteName = "120px_card_type_icon_01";break;
        case EQUIPTYPE.HAMMER:equipTypeIcon.spriteName = "120px_card_type_icon_03";break;
        case EQUIPTYPE.ROD:equipTypeIcon.spriteName = "120px_card_type_icon_04";break;
        case EQUIPTYPE.SPEAR:equipTypeIcon.spriteName = "120px_card_type_icon_05";break;
        case EQUIPTYPE.CROW:equipTypeIcon.spriteName = "120px_card_type_icon_06";break;
        case EQUIPTYPE.ARMOR:equipTypeIcon.spriteName = "120px_card_type_icon_07";break;
    }
    
    equipType = type;
  }

  public void SetItemValue(int value)
  {
      this.value = value;
      
      if(!valueLabel)
          return;
      
      // Counts below 1 hide the label's parent; otherwise a count of 5 reads "X 5".
      if(this.value < 1)
      {
          valueLabel.gameObject.transform.parent.gameObject.SetActive(false);
      }
      else
      {
          valueLabel.gameObject.transform.parent.gameObject.SetActive(true);
          valueLabel.text = "X " + this.value;
      }
  }

  public void SelectItem()
  {

  }
}
