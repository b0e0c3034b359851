/*
 * Shows a gacha term's name, description and price, plus the user's gacha level and progress
 * toward the next level. The level label and slider are optional and skipped when not wired.
 */
using UnityEngine;

public class GachaDetailInfoUI : MonoBehaviour {

    public UILabel _GachaNameLbl;
    public UILabel _DescriptionLbl;
    public UILabel _FreeLvLbl;
    public UILabel _PriceLbl;
    public UISprite _CommonditySp;
    public UISlider _TimesSlider;
    public TUserGacha _UserGacha;
    public void SetData(MGachaTerm gacha_term)
    {
        TUserGacha userGacha = gacha_term.GetUserGacha();
        _GachaNameLbl.text = gacha_term.name;
        _DescriptionLbl.text = gacha_term.about_1;
        if (_FreeLvLbl != null)
        {
            // With no user gacha record, the label shows "Lv.1" and the slider below shows 0.
            _FreeLvLbl.text = (userGacha != null) ? "Lv." + userGacha.GachaLv.lv.ToString() : "Lv.1";
        }
        if (_TimesSlider != null)
        {
            _TimesSlider.value = userGacha != null ? userGacha.GetLvRatioOfUptoNext() : 0f;
        }
        _PriceLbl.text = gacha_term.commodity_num.ToString();
    }
}
