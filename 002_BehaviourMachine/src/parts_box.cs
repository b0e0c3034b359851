/*
 * Sets the text of the inherited label stored under "lbl_contribute_L".
 */
using UnityEngine.UI;


public class parts_box : UIParts2 {
    public void SetInfo(string aText) {
        _UILabelDic["lbl_contribute_L"].text = aText;
    }
}
