/*
 * Copies a master material's name, description, gold value and 128-size icon into the detail
 * widgets; each call overwrites all four.
 */
using UnityEngine;

public class MaterialDetailUI : MonoBehaviour
{
    public UILabel _NameLbl;
    public UILabel _DescriptionLbl;
    public UILabel _AmountLbl;

    public UITexture _MaterialImage;

    public void SetData( MMaterial data){
        _NameLbl.text = data.name;
        _DescriptionLbl.text = data.about;
        _AmountLbl.text = data.gold.ToString();
        _MaterialImage.mainTexture = data.LoadIconImage128();
    }
}
