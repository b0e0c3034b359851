/*
 * Shows a weapon skill's progress within its current level as a points/max label, the points
 * gained and a gauge. A null skill hides the panel.
 */
using UnityEngine;

public class ProficiencyInfo : MonoBehaviour
{
	public UILabel _ParameterLbl;
	public UILabel _UpLbl;
	public UISlider _GaugeSlider;
	public UITexture _Image;

    public void SetData(TUserWeaponSkill user_data, int up_point = 0)
	{
        if(user_data == null)
        {
            this.gameObject.SetActive(false);
            _Image.enabled = false;
            return;
        }

        this.gameObject.SetActive(true);

		// N0 adds group separators and drops decimals; for example, 1234 and 5000 show as
		// 1,234/5,000 in an English culture.
		_ParameterLbl.text = user_data.GetPointAtCurrentLv().ToString("N0") + "/" + user_data.GetMaxPointAtCurretLv().ToString("N0");
		_UpLbl.text = up_point.ToString("N0");
        _GaugeSlider.value = (float)user_data.GetPointAtCurrentLv() / user_data.GetMaxPointAtCurretLv();

        _Image.enabled = true;
	}

	public void SetTexture(int equip)
	{
		// 0 loads the main equip's icon and 1 loads the sub equip's icon. Any other value leaves
		// the texture as it was.
		if(equip == 0)
			_Image.mainTexture = UserDataManager.equipMain.LoadIconImage128();
		else if(equip == 1)
			_Image.mainTexture = UserDataManager.equipSub.LoadIconImage128();
	}
}
