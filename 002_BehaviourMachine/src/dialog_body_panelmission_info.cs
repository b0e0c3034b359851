/*
 * Fills a panel mission dialog's labels, stamps and reward icons from master data, according to a
 * PanelMissionDialogState. SetPanelMissionInfo chooses which texts and stamps are visible and
 * selects the matching MPanelReward rows by id. It then hands those rows to RewardIconGenerate,
 * which clones the partsAllIcon template into rewardGrid in ascending no order. A missing panel, a
 * missing reward or broken numbering goes to ErrorPanelMission, which shows an error dialog and
 * returns to the init scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
public class dialog_body_panelmission_info : UIParts2 {
    /// <summary>
    /// Reward heading shared by both select states and the clear state.
    /// </summary>
    private const string rewardSelectAndPanelClearTitle = "ミッション報酬";
    /// <summary>
    /// Reward heading used only in the full-complete state.
    /// </summary>
    private const string rewardCompleteTitle = "パネルミッションコンプリート報酬";
    public GameObject panelClearStamp;
    public GameObject panelFullCompleteStamp;
    public UILabel panelTitle;
    public UILabel panelSelectText;
    public UILabel panelSelectFooterText;
    public UILabel panelCompleteText;
    public UILabel panelCompleteFooterText;
    public UILabel rewardTitle;
    public UIGrid rewardGrid;
    /// <summary>
    /// Template that is cloned once per reward; the clones, not this object, go into rewardGrid.
    /// </summary>
    public parts_all_icon partsAllIcon;
    /// <summary>
    /// The two select states and the clear state require mPanel, while panelFullComplete reads only
    /// mPanelSet. Any other state leaves the dialog unchanged.
    /// </summary>
    public void SetPanelMissionInfo(PanelMissionDialogState dialogState, MPanelSet mPanelSet, MPanel mPanel = null)
    {
        // The whole reward table is read once here, and each case filters it down to one reward
        // group.
        List<MPanelReward> mPanelRewardList = DatabaseHelper.GetMPanelRewardList();
        switch (dialogState)
        {
            case PanelMissionDialogState.panelSelectOneButton:
                {
                    // The null check comes before any widget is touched, so on error no part of
                    // the dialog has been filled in.
                    if (mPanel == null)
                    {
                        Debug.LogError("panel_mission Dialog " + dialogState + " mPanel is NULL");
                        ErrorPanelMission();
                        return;
                    }
                    panelClearStamp.SetActive(false);
                    panelFullCompleteStamp.SetActive(false);
                    panelTitle.text = mPanel.dialog_msg_1;
                    rewardTitle.text = rewardSelectAndPanelClearTitle;
                    panelSelectText.gameObject.SetActive(true);
                    panelSelectText.text = mPanel.dialog_msg_2;
                    panelSelectFooterText.gameObject.SetActive(false);
                    panelCompleteText.gameObject.SetActive(false);
                    panelCompleteFooterText.gameObject.SetActive(false);
                    // 今回獲得できる報酬のmPanelRewardのidを取ってくる
                    List<MPanelReward> mRewardList = (from a in mPanelRewardList
                                                      where a.id == mPanel.reward_id
                                                      select a).ToList();
                    // Every row whose id equals the panel's reward_id belongs to one group.
                    // Passing true lets that group hold more than one reward.
                    RewardIconGenerate(mRewardList, true);
                    break;
                }
            case PanelMissionDialogState.panelSelectTwoButton:
                {
                    if (mPanel == null)
                    {
                        Debug.LogError("panel_mission Dialog " + dialogState + " mPanel is NULL");
                        ErrorPanelMission();
                        return;
                    }
                    panelClearStamp.SetActive(false);
                    panelFullCompleteStamp.SetActive(false);
                    Debug.LogError("mPanel.dialog_msg1 = " + mPanel.dialog_msg_1);
                    panelTitle.text = mPanel.dialog_msg_1;
                    rewardTitle.text = rewardSelectAndPanelClearTitle;
                    panelSelectText.gameObject.SetActive(true);
                    panelSelectText.text = mPanel.dialog_msg_2;
                    // Showing the select footer is the only difference between this state and
                    // panelSelectOneButton.
                    panelSelectFooterText.gameObject.SetActive(true);
                    panelCompleteText.gameObject.SetActive(false);
                    panelCompleteFooterText.gameObject.SetActive(false);
                    // 今回獲得できる報酬のmPanelRewardのidを取ってくる
                    List<MPanelReward> mRewardList = (from a in mPanelRewardList
                                                      where a.id == mPanel.reward_id
                                                      select a).ToList();
                    RewardIconGenerate(mRewardList, true);
                    break;
                }
            case PanelMissionDialogState.panelClear:
                {
                    if (mPanel == null)
                    {
                        Debug.LogError("panel_mission Dialog " + dialogState + " mPanel is NULL");
                        ErrorPanelMission();
                        return;
                    }
                    // The clear stamp is shown and the set name becomes the title, in place of the
                    // panel's dialog message.
                    panelClearStamp.SetActive(true);
                    panelFullCompleteStamp.SetActive(false);
                    panelTitle.text = mPanelSet.name;
                    rewardTitle.text = rewardSelectAndPanelClearTitle;
                    panelSelectText.gameObject.SetActive(false);
                    panelSelectFooterText.gameObject.SetActive(false);
                    panelCompleteText.gameObject.SetActive(true);
                    // CR and LF are stripped after joining msg_1, a space, msg_2 and the suffix,
                    // so a line break stored in either message cannot split the sentence.
                    panelCompleteText.text = (mPanel.msg_1 + " " + mPanel.msg_2 + " を達成しました").Replace("\r", string.Empty).Replace("\n", string.Empty);
                    panelCompleteFooterText.gameObject.SetActive(true);
                    // 今回獲得できる報酬のmPanelRewardのidを取ってくる
                    List<MPanelReward> mRewardList = (from a in mPanelRewardList
                                                      where a.id == mPanel.reward_id
                                                      select a).ToList();
                    RewardIconGenerate(mRewardList, true);
                    break;
                }
            // There is no mPanel check here, because this state reads only mPanelSet fields.
            case PanelMissionDialogState.panelFullComplete:
                {
                    panelClearStamp.SetActive(false);
                    panelFullCompleteStamp.SetActive(true);
                    panelTitle.text = mPanelSet.name;
                    rewardTitle.text = rewardCompleteTitle;
                    panelSelectText.gameObject.SetActive(false);
                    panelSelectFooterText.gameObject.SetActive(false);
                    panelCompleteText.gameObject.SetActive(true);
                    panelCompleteText.text = mPanelSet.name + " をフルコンプリートしました";
                    panelCompleteFooterText.gameObject.SetActive(true);
                    // 今回獲得できる報酬のmPanelRewardのidを取ってくる
                    List<MPanelReward> mRewardList = (from a in mPanelRewardList
                                                      where a.id == mPanelSet.id
                                                      select a).ToList();
                    // Rewards are matched on mPanelSet.id instead of a panel's reward_id, so the
                    // complete rewards form the group whose id equals the set's id.
                    RewardIconGenerate(mRewardList, true);
                    break;
                }
            default:
                {
                    break;
                }
        }

    }
    /// <summary>
    /// Builds one icon per row, in order of each row's no field, then lays out the grid once. The
    /// first failure opens the error dialog and returns.
    /// </summary>
    private void RewardIconGenerate(List<MPanelReward> mPanelRewardList, bool completeFlag)
    {
        // A null or empty group counts as broken master data, not as "no reward".
        if (mPanelRewardList == null || mPanelRewardList.Count == 0)
        {
            Debug.LogError("DialogPanelMission RewardIconGenerate mPanelRewardList がなかった");
            ErrorPanelMission();
            return;
        }
        //　通常獲得報酬は一つ
        if (!completeFlag && mPanelRewardList.Count >= 2)
        {
            // Reached only when completeFlag is false and the group has two or more rows.
            Debug.LogError("DialogPanelMission RewardIconGenerate mPanelRewardListが2個以上あった");
            ErrorPanelMission();
            return;
        }
        // 報酬の数だけ作る
        for (int i = 0; i < mPanelRewardList.Count; i++)
        {
            // Rows must be numbered 1..Count with no gaps. For example, with three rows numbered
            // 1, 2 and 4, the lookup for no 3 at i = 2 fails. Two rows both numbered 1 fail at i =
            // 1. List order itself does not matter.
            MPanelReward mRewardList = (from a in mPanelRewardList
                                        where a.no == i + 1
                                        select a).FirstOrDefault();
            if (mRewardList == null)
            {
                Debug.LogError("complete reward no " + (i + 1) + "がなかった");
                ErrorPanelMission();
                return;
            }
            // grid に追加
            GameObject rewardIcon = Object.Instantiate(partsAllIcon.gameObject) as GameObject;
            parts_all_icon rewardIconScript = rewardIcon.GetComponent<parts_all_icon>();
            if (rewardIconScript != null)
            {
                // The amount label is "x" followed by commodity_num, so 3 becomes "x3".
                rewardIconScript.SetCommodity(mRewardList.commodity_type, mRewardList.commodity_id, "x" + mRewardList.commodity_num, 0, false);
            }
            else
            {
                Debug.LogError("rewardIcon is NULL");
                ErrorPanelMission();
                return;
            }

            // Assigning transform.parent keeps the world transform, so localScale is reset
            // afterwards to match the grid's scale.
            rewardIcon.transform.parent = rewardGrid.transform;
            rewardIcon.transform.localScale = Vector3.one;
        }
        // Reposition runs only after the loop completes. An early return leaves any icons already
        // added in the grid, unarranged.
        rewardGrid.Reposition();
    }

    /// <summary>
    /// Plays a sound effect and opens a one-button error dialog. Both callbacks passed to the
    /// dialog do the same thing: play a sound, close every dialog and load the init scene.
    /// </summary>
    public void ErrorPanelMission()
    {
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4, 0f, false, -1, 0.05f);
        DialogManager.OpenDialogOneButton("パネルミッションエラー", "エラーが発生しました。タイトルへ戻ります。", "OK"
            , delegate ()
            {
                SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
                DialogManager.CloseAll();
                // LoadInitScene is called only after CloseAll has dismissed every open dialog.
                SceneManager.LoadInitScene();
            }
            , delegate ()
            {
                SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
                DialogManager.CloseAll();
                SceneManager.LoadInitScene();
            }
        );
    }


}
