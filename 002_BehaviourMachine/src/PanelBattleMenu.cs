/*
 * Opens and closes a battle menu panel with sound effects. Retiring asks for confirmation in a
 * two-button dialog, then fades the screen, freezes the local player and sends a retire request.
 */
using UnityEngine;

public class PanelBattleMenu : MonoBehaviour
{
    public UIButton retireButton;
    public UIButton backButton;

    public void SetActiveMenuButton() {
        SoundManager.instance.PlaySE(1, 1);
        this.gameObject.SetActive(true);
    }

    public void SetActiveFalseMenuButton() {
        SoundManager.instance.PlaySE(1, 2);
        this.gameObject.SetActive(false);
    }

    //中断確認メッセージを送る。
    public void QuestRetireButton(){
        SoundManager.instance.PlaySE(1, 1);

        DialogManager.OpenDialogTwoButton(
            "クエスト中止",
            "クエストを中止してタウンへ戻ります、よろしいですか？",
            "はい",
            "いいえ",
        delegate() {
            //ボタンのクリックイベント
            DialogManager.Close();
            // The screen fades to black and the local player stops moving before the request is
            // sent, so play cannot go on while it is pending.
            FadeManager.FadeBlack(true, 0.5f, delegate(){}, true, false);
            PlayerCharacter.LocalPlayer.dontMove = true;
            this.gameObject.SetActive(false);

            SoundManager.instance.PlaySE(1, 1);

            new ApiQuestRetire().SendRequest(
                delegate() {
                    UserDataManager.instance.ExitQuest();
                    SceneManager.LoadLoginBonusCheck(null);
                },
                delegate() {
                    // On failure only movement comes back. The fade and the hidden menu remain as
                    // set above.
                    PlayerCharacter.LocalPlayer.dontMove = false;
                }
            );
        },
        delegate() {
            SoundManager.instance.PlaySE(1, 2);
        }, null);
    }
}
