/*
 * Fills one friend entry's UI from plain values, in either an online layout (room number shown) or
 * an offline layout (last-login time shown). Each layout is chosen by turning one child object on
 * and the other off. Both setters also store the user id and name on the component. PushJumpButton
 * later uses the stored id to look up the friend's current room in the online-users table. After a
 * yes in the confirm dialog, it saves that room and loads the next scene.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every label, object and button is Inspector-wired per item. One of the two Set methods must run
/// before PushJumpButton, or userId still holds its default.
/// </summary>
public class FriendInfoSetItem : MonoBehaviour {
	//サムネイル
	public UISprite userScreenShot;
	// ユーザーオブジェクトID
	public int userId;
	// ユーザー名
	public string userName;
	//ログイン
	public GameObject loginObject;
	//ログイン中のルームナンバー
	public UILabel loginRoomNumber;
	//ログアウト
	public GameObject logoutObject;
	//最終ログイン時間
	public UILabel logoutTime;
	//メイン武器
	public UITexture mainWeaponTexture;
	//サブ武器
	public UITexture subWeaponTexture;
	//ユーザーレベル
	public UILabel userLv;
	//ユーザー名
	public UILabel userNameLabel;
	//ユーザースカウター
	public UILabel userScouter;
	//クエスト名
	public UILabel questName;
	//クエスト名　クエスト中じゃなかった時用
	public UILabel noQuestName;
	//ＨＰ
	public UILabel userHp;
	//攻撃力
	public UILabel userAttackPower;
	//魔法力
	public UILabel userMagicPower;
	//回避力
	public UILabel userAvoid;
	//防御力
	public UILabel userDefense;
	//魔法防御力
	public UILabel userMagicDefense;
	//クリティカル
	public UILabel userCritical;
	//ジャンプボタン
	public UIButton jumpButton;
	//チャットボタン
	public UIButton chatButton;
	//NG登録ボタン
	public UIButton ngRegisterClearButton;
	//フレンド解除ボタン
	public UIButton friendClearButton;
	//お気に入り登録ボタン
	public UIButton favoriteRegisterButton;

	/// <summary>
	/// Writes the online layout. The offline time label is left untouched, but it sits under the
	/// now-hidden logout object. This lets a reused item switch from offline to online with one
	/// call.
	/// </summary>
	public void SetLoginUserInfo(
									int userId,
									string userScreenShotName,
									string loginRoomNumber,
									int userLv,
									string userName,
									int userScouter,
									int userHp,
									int userAttackPower,
									int userMagicPower,
									int userAvoid,
									int userDefense,
									int userMagicDefense,
									int userCritical,
									int questId = 0
								) {
		this.userId = userId;
		this.userName = userName;
		// Both objects are set in the same call, so exactly one of the two layouts is visible
		// afterwards.
		loginObject.SetActive (true);
		logoutObject.SetActive (false);
		
		this.loginRoomNumber.text = loginRoomNumber;
		this.userLv.text = userLv.ToString();
		// ToString is called on userName, so a null name throws here rather than showing an empty
		// label.
		userNameLabel.text = userName.ToString ();


		// questId defaults to 0, which means no quest: the quest label is hidden and the no-quest
		// label is shown instead. For questId 12, the quest label reads "QuestID = 12".
		if (questId == 0) {
			questName.gameObject.SetActive (false);
			noQuestName.gameObject.SetActive (true);		

		} else {
			questName.text = "QuestID = "+questId.ToString();
			questName.gameObject.SetActive (true);		
			noQuestName.gameObject.SetActive (false);		
		}


		// Stats use the default int ToString with no grouping, so 1500 shows as "1500".
		this.userScouter.text = userScouter.ToString();
		this.userHp.text = userHp.ToString ();
		this.userAttackPower.text = userAttackPower.ToString ();
		this.userMagicPower.text = userMagicPower.ToString ();
		this.userAvoid.text = userAvoid.ToString ();
		this.userDefense.text = userDefense.ToString ();
		this.userMagicDefense.text = userMagicDefense.ToString ();
		this.userCritical.text = userCritical.ToString ();
	}

	/// <summary>
	/// Mirrors SetLoginUserInfo with the layouts swapped. The room number label is left as it was,
	/// hidden under the login object.
	/// </summary>
	public void SetLogoutUserInfo(
									int userId,
									string userScreenShotName,
									string logoutTime,
									int userLv,
									string userName,
									int userScouter,
									int userHp,
									int userAttackPower,
									int userMagicPower,
									int userAvoid,
									int userDefense,
									int userMagicDefense,
									int userCritical,
									int questId = 0
								) {
		this.userId = userId;
		this.userName = userName;
		loginObject.SetActive (false);
		logoutObject.SetActive (true);
		
		// ToString on a string returns the same text, but a null logoutTime throws here.
		this.logoutTime.text = logoutTime.ToString ();
		this.userLv.text = userLv.ToString();
		userNameLabel.text = userName.ToString ();

		// Same quest rule as the online layout: 0 shows the no-quest label.
		if (questId == 0) {
			questName.gameObject.SetActive (false);
			noQuestName.gameObject.SetActive (true);		

		} else {
			questName.text = "QuestID = "+questId.ToString();
			questName.gameObject.SetActive (true);		
			noQuestName.gameObject.SetActive (false);		
		}
		
		this.userScouter.text = userScouter.ToString();
		this.userHp.text = userHp.ToString ();
		this.userAttackPower.text = userAttackPower.ToString ();
		this.userMagicPower.text = userMagicPower.ToString ();
		this.userAvoid.text = userAvoid.ToString ();
		this.userDefense.text = userDefense.ToString ();
		this.userMagicDefense.text = userMagicDefense.ToString ();
		this.userCritical.text = userCritical.ToString ();
	}

	//ジャンプする処理
	public void PushJumpButton()
	{
		//ダイアログ表示
		DialogManager.OpenDialog("ジャンプしますか？", "body", "yes", "no",
			// yes = 0
			() =>
			{
				// The fresh dictionary is replaced at once by the entry keyed by the stored
				// userId. That entry must really be a byte-keyed string dictionary, or the cast
				// throws.
				Dictionary<byte,string> dic = new Dictionary<byte, string>();
				dic = (Dictionary<byte, string>)PhotonChatApi.WelvevikPhotonChatApi.OnlineUsers[userId];
				// The room is read under the roomname parameter code. A missing key makes the
				// Dictionary indexer throw KeyNotFoundException, and nothing is stored.
				string roomName = dic[(byte)ParameterCode.roomname];

				//呼びに行くルームをシングルトンに保持させておく
				UserDataManager._CityRoomNameMove = roomName;
				// The room is stored before the load call so it is already set when loading
				// starts.
				SceneManager.LoadLoginBonusCheck(null);
			},
			// no = 1
			() => 
			{//押されても処理なし
			}
		);		
	}
	//チャットを始める
	public void PushChatButton()
	{

	}
	//NG登録ボタン

	public void PushNgRegisterClearButton()
	{
		 
	}
	//フレンド解除ボタン
	public void PushFriendClearButton()
	{
		
	}
	

	//お気に入り登録

	public void PushfavoriteRegisterButton()
	{
		
	}
	

 
}
