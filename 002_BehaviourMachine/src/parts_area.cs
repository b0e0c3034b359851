/*
 * Fills one selectable area row with its name, an optional point-up badge showing the bonus rate
 * and minutes left, and a new or complete marker chosen from the progress value. Clicking the row
 * plays a sound and passes the area to the caller's action. It then resets every other row in the
 * shared area list to its unselected background and shows this row's selected one.
 */
using System;
using UnityEngine;

public class parts_area : UIParts2 {

    public MQuestArea mQuestArea;

    public GameObject koukendoBadge;

    public void SetAreaName(Action<MQuestArea> action, MQuestArea row, int sinkoudo, PointUp pointUp=null)
    {
        _UILabelDic["lbl_area_name"].text = row.name;
        mQuestArea = row;
        if (pointUp != null)
        {
            koukendoBadge.SetActive(true);
            // Only commodity type 7 relabels the badge; other types keep whatever text the label
            // already has.
            switch (pointUp.commodity_type)
            {
                case 7:
                    _UILabelDic["lbl_1"].text = "貢献度";
                    break;
            }
            // correction is in hundredths, so 150 shows as 1.5.
            _UILabelDic["lbl_By"].text = (pointUp.correction/100f).ToString();
            DateTime now = UnixTime.FromUnixTime(ApiServerTime.Time);
            // to_at must be a time of day in HH:mm:ss and is joined to today's server date, so
            // with the server at 10:00 and to_at 12:30:00 the label shows 150.
            DateTime target = DateTime.ParseExact(now.ToString("yyyy-MM-dd ") + pointUp.to_at, "yyyy-MM-dd HH:mm:ss", null);
            TimeSpan span = target - now;
            _UILabelDic["lbl_Minutes"].text = ((int)span.TotalMinutes).ToString();
        }
        else
        {
            koukendoBadge.SetActive(false);
        }


        // マップ遷移ボタン
        _UIButtonDic["swt_bg"].SetOnClick(() =>
        {
            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);
            action(mQuestArea);
            for (int i = 0; i < parts_body_area_select.areas.Count; i++)
            {
                if (parts_body_area_select.areas[i].mQuestArea != mQuestArea)
                {
                    parts_body_area_select.areas[i].SetNoSelectBg();
                }
            }

            _UISpriteDic["spr_bg_selected"].gameObject.SetActive(true);

        });
        // 0 shows the new marker, 1 shows neither marker, 2 shows complete, and any other value
        // leaves both sprites as they were.
        switch (sinkoudo)
        {
            case 0:
                _UISpriteDic["spr_complete"].gameObject.SetActive(false);
                _UISpriteDic["spr_new"].gameObject.SetActive(true);
                break;
            case 1:
                _UISpriteDic["spr_complete"].gameObject.SetActive(false);
                _UISpriteDic["spr_new"].gameObject.SetActive(false);
                break;
            case 2:
                _UISpriteDic["spr_complete"].gameObject.SetActive(true);
                _UISpriteDic["spr_new"].gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    public void SetNoSelectBg()
    {
        _UISpriteDic["spr_bg"].gameObject.SetActive(true);
        _UISpriteDic["spr_bg_selected"].gameObject.SetActive(false);
    }

    public void SetYesSelectBg()
    {
        _UISpriteDic["spr_bg_selected"].gameObject.SetActive(true);
    }

}
