/*
 * Shows how long the metal event has left: SetTimeLabel subtracts the current server time from the
 * entry's to_at time and shows the whole minutes left, using the label that OnEnableRun cached.
 */
using System;

public class parts_metal_coming : UIParts2
{
    UILabel metalTimeLabel;

    protected override void OnEnableRun()
    {
        base.OnEnableRun();

        if(metalTimeLabel == null)
        {
            metalTimeLabel = _UILabelDic["lbl_Red"];
        }
    }

    public void SetTimeLabel(Info info)
    {
        //今の時間
        DateTime nowDate = UnixTime.FromUnixTime(ApiServerTime.Time);

        DateTime eventEnd = System.DateTime.ParseExact(info.to_at, "yyyy-MM-dd HH:mm:ss", null);
        TimeSpan metalEventTime = eventEnd - nowDate;

        metalTimeLabel.text = "逃亡まであと" + ((int)metalEventTime.TotalMinutes).ToString() + "分!!";
    }
}
