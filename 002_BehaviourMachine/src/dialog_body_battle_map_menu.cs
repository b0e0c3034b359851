/*
 * In-battle-map menu with shop, close and retire actions. Retire asks for confirmation first. On
 * yes, it closes all dialogs, fades to black, freezes the local player and sends a retire request.
 * On both success and failure, it exits the quest and loads the login-bonus check.
 */
using UnityEngine;

public class dialog_body_battle_map_menu : UIParts2
{
	protected override void AwakeRun()
	{
		base.AwakeRun();
		// The shop entry is disabled by turning off its child collider and swapping its sprite.
		UIButton btnShop = _UIButtonDic["btn_shop"];
		btnShop.GetComponentInChildren<BoxCollider>().enabled = false;
		btnShop.normalSprite = "btn_deco";
	}

	public void OnClickGoToShop()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SE_ID.se_01_uresii2);
		DialogManager.Close();
		SingletonMonoBehaviour<ItemShop>.instance.OpenShop();
	}

	public void OnClickCloseMenu()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SE_ID.se_01_uresii1);
		DialogManager.Close();
	}

	public void OnClickRetire()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SE_ID.se_01_uresii2);
		DialogManager.OpenDialogTwoButton(
			"クエスト中止","クエストを中止してタウンへ戻ります、よろしいですか？",
			"はい","いいえ",
			() =>
			{
				DialogManager.CloseAll();
				Panel_NowLoad_Tips2.QuestFailed();
				FadeManager.FadeBlack(true, 0.5f, () => { });

				// PhotonView同期によって移動させているため、
				// ローカルで使用しているNetworkView同期を止める
				if (PlayerCharacter.LocalPlayer != null) {
					// Local movement stays stopped while the retire request is pending, because
					// position is driven by Photon sync.
					PlayerCharacter.LocalPlayer.dontMove = true;
				}

				gameObject.SetActive(false);
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SE_ID.se_01_uresii2);
				ApiQuestRetire api = new ApiQuestRetire();
				api.SendRequest(()=>{ //成功
					UserDataManager.instance.ExitQuest();
					SceneManager.LoadLoginBonusCheck();
				},()=>{ //失敗
					// NetworkView同期を再開
					if (PlayerCharacter.LocalPlayer != null) {
						// Only the failure path turns movement back on, before taking the same
						// exit path as success.
						PlayerCharacter.LocalPlayer.dontMove = false;
					}
					UserDataManager.instance.ExitQuest();
					SceneManager.LoadLoginBonusCheck();
				});
			},
			()=>{ //いいえを押したら
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SE_ID.se_01_uresii1);
				DialogManager.Close();
				// The chat UI instance may not exist, so it is closed only when present.
				if (parts_chat_new_ui.instance) {
					parts_chat_new_ui.instance.SetClose();
				}
			}
		);
	}
}
