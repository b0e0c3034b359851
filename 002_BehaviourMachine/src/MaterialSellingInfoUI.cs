/*
 * Formats selling figures: the total with group separators from "N0", for example 12345 as 12,345
 * in a comma culture, and the selected count out of a fixed 10.
 */
using UnityEngine;

public class MaterialSellingInfoUI : MonoBehaviour
{
    public UILabel _TotalAmountLbl;
    public UILabel _ItemSelectNumLbl;

    public void SetTotalSellingAmount( int amount ){
        _TotalAmountLbl.text = amount.ToString("N0");
    }
    public void SetItemSelectNum( int num ){
        _ItemSelectNumLbl.text = num+"/10";
    }
}
