/*
 * Departure dialog that shows the area and quest names. One frame after its first update, it
 * passes the stored location number to a child location icon list, if one exists.
 */
using UnityEngine;

public class dialog_body_departure : UIParts2 {

    private UILabel areaLabel;
    private UILabel questLabel;
    private int locationName;


    public void SetBody (string areaName, string questName, int locationName) {

        // The location number is kept so the deferred first-update callback can read it later.
        this.locationName = locationName;

        if (areaLabel == null) areaLabel = _UILabelDic["lbl_AreaName"];
        if (questLabel == null) questLabel = _UILabelDic["lbl_QuestName"];

        areaLabel.text = areaName;
        questLabel.text = questName;

    }

    protected override void OnUpdateFirstRun()
    {
        base.OnUpdateFirstRun();
        StartCoroutine(Util.WaitFrame(() => {
            var locationIconList = GetComponentInChildren<locationIconList>();
            if (locationIconList != null) {
                locationIconList.SetLocationIcon(locationName);
            }
        }));
    }
}
