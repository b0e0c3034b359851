/*
 * Shows an equipment's durability change after a battle: a label with the change, a current/max
 * label, and a slider that tweens from the old fill to the new one. The change is read from
 * UserDataManager's _UserDataUp list and the current value from _UserDataCur, both matched by the
 * equip's id. Max is the base durability plus the power-up bonus. An id of 0 hides the panel and
 * its icon.
 */
using UnityEngine;

public class DurabilltyInfo : MonoBehaviour
{
    public GameObject iconObject;
	public GameObject equipIcon;
	public UILabel _downPointLabel;
	public UILabel _TotalPointLabel;
	public UISlider _valueSlider;
	
	public TweenSlider _tweenSlider;
	
	public void SetValue(TUserEquip user_equip)
	{
        if(user_equip.id == 0)
        {
            if(equipIcon != null) equipIcon.SetActive(false);
            this.gameObject.SetActive(false);
            return;
        }

        if(equipIcon != null) equipIcon.SetActive(true);
        this.gameObject.SetActive(true);

        var equip_info = user_equip.Equip;
		var max_point = equip_info.durability + user_equip.powerup_durability;
        var down_point = 0;
		
		TUserEquip[] userEquips = UserDataManager.instance._UserDataUp.t_user_equip;
		// If the id appears more than once, the last match wins. If it is not found, the change
		// stays 0.
		for (int i = 0; i < userEquips.Length; i++) 
		{
			if(user_equip.id == userEquips[i].id)
			{
				// The value read from _UserDataUp is the change in durability (after minus
				// before, so negative when lost), not what remains.
				down_point = userEquips[i].durability;
			}
		}

        // The icon card is created only the first time and reused after that; only its texture is
        // refreshed on later calls.
        if(equipIcon == null)
        {
            equipIcon = NGUITools.AddChild(iconObject, Resources.Load<GameObject>("LocalData/Menu/Common/Equip_Card"));
            var equipIconScript = equipIcon.GetComponent<EquipIcon>();
            equipIconScript.SetEquipId(user_equip.equip_id);
            equipIconScript.Reset();
            equipIconScript.SetItemValue(0);
        }
        equipIcon.GetComponent<UITexture>().mainTexture = user_equip.LoadIconImage128();


		_downPointLabel.text = down_point.ToString();
		
		TUserEquip[] userEquips2 = UserDataManager.instance._UserDataCur.t_user_equip;
		int current_point = 0;
		for (int i = 0; i < userEquips2.Length; i++) 
		{
			if(user_equip.id == userEquips2[i].id)
				current_point = userEquips2[i].durability;
		}
		
		_TotalPointLabel.text = current_point.ToString() + "/" + max_point.ToString();
		
		float beforeFillAmount = 1f;
		// For example, with current 80, down -5 and max 100, the slider tweens from 0.85 to 0.8. A
		// max of 0 would make this divide by zero.
		float tmp_from = ((float)(current_point + (down_point * -1)) / max_point);
		float tmp_to = ((float)(current_point) / max_point);
		
		// The slider is forced full before the tween receives its range. Restart then plays the
		// tween from tmp_from.
		_valueSlider.value = beforeFillAmount;
		_valueSlider.ForceUpdate();
		
		_tweenSlider.@from = tmp_from;
		_tweenSlider.@to = tmp_to;

        Restart();
	}
	
	public void Restart()
	{
		_tweenSlider.ResetToBeginning();
		_tweenSlider.Play(true);
	}
}
