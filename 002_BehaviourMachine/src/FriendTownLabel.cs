using UnityEngine;
using PhotonChatApi;

/// <summary>
/// Shows how many friends there are, read once in Start.
/// </summary>
public class FriendTownLabel : MonoBehaviour {


	
	public UILabel friendLabel;
	
	// Use this for initialization
	void Start ()
	{
		//シングルトンから、フレンドの数を取得して数字を表示する。
		friendLabel.text = UserDataManagerBase.t_user_friend.Length.ToString();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
}
