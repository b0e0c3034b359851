/*
 * Slides the selection frame to the free or charge tab's local x over 0.2 s with a cubic ease-out;
 * only the x coordinate moves.
 */
using UnityEngine;

public class GachaTabUI : MonoBehaviour {

    public Transform _SelectedFrame;
    public Transform _FreePt;
    public Transform _ChargePt;
    public Panel_Gacha _Panel_Gacha;

    public void SelectFreeTab()
    {
        LeanTween.moveLocalX(_SelectedFrame.gameObject, _FreePt.localPosition.x, 0.2f).setEase(LeanTweenType.easeOutCubic);
    }

    public void SelectChargeTab()
    {
        LeanTween.moveLocalX(_SelectedFrame.gameObject, _ChargePt.localPosition.x, 0.2f).setEase(LeanTweenType.easeOutCubic);
    }
}
