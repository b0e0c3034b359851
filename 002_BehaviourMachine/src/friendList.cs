/*
 * Rebuilds a scrollable list of friend buttons on each enable. OnEnable draws the list at once
 * from cached friends and sends a friend-index request whose reply draws it again. SetFriendList
 * clears the container, adds two fixed entries keyed -3 and -1, then adds one entry per cached
 * friend. For each entry it clones _status and writes the name and id into its frendElement. Awake
 * deactivates the object, so it is OnClickOpen that triggers the fetch.
 */
using UnityEngine;
using System.Collections.Generic;

public class friendList : MonoBehaviour
{

	/// <summary>
	/// Dictionary.Add throws on a repeated key, so friend ids must be unique and must differ from
	/// -3 and -1.
	/// </summary>
	public Dictionary<int, string> _testDicFriendList = new Dictionary<int, string>();
	public GameObject _status;
	public GameObject _container;
	public GridReposition _GridReposition;
	public bool _isGetFriendList = false;

	// エリア検索用遷移ページのステータス表示 = インスペクタでHide()呼んでおいたのでゲームスタート時非アクティブ。アクティブにしてHide()。
	void Awake()
	{
		this.gameObject.SetActive(false);
	}

	void Start()
	{

	}

	void Update()
	{

	}

	void OnDisable()
	{

	}

	/// <summary>
	/// The list is built right away from cached data, then rebuilt when this request's reply
	/// arrives.
	/// </summary>
	void OnEnable()
	{
		// 表示したらフレンドリスト取得
		var api = new ApiFriendIndex();
		// The request is sent with mode values 0 and 1. The failure callback does nothing, so the
		// cached list stays on screen.
		int[] mode = { 0, 1 };
		api.SendRequest(mode, () =>
		{
			// The flag is set even if the list object is gone. A destroyed component compares
			// equal to null in Unity, which skips the rebuild.
			_isGetFriendList = true;
			// The list may have been destroyed before the reply came.
			if (this != null)
			{
				SetFriendList();
			}
		}, () =>
		{
		});

		// ここでスクロールビューに表示する。
		SetFriendList();
	}

	private void SetFriendList()
	{
		// スクロールビューの中を空にしてからスタート
		_container.transform.RemoveChildren();
		_testDicFriendList.Clear();
		_testDicFriendList.Add(-3, "All");
		_testDicFriendList.Add(-1, "Area");

		foreach (var friend in UserDataManager.instance._TUserFriendListList)
		{
			// フレンドのユーザーidと、フレンドのユーザー名のセット列
			_testDicFriendList.Add(friend.id, friend.name);
		}

		foreach (var id in _testDicFriendList)
		{
			// ボタンの子供にラベル持たせてるから、ボタン生成したらラベルの名前変える
			var friendButton = (GameObject)Instantiate(_status);
			// Setting parent keeps the world transform, so local scale is reset to 1 right after.
			friendButton.transform.parent = _container.transform;
			friendButton.transform.Find("Label_UserName").GetComponent<UILabel>().text = id.Value;
			friendButton.transform.localScale = new Vector3(1, 1, 1);

			// タッチするとこのユーザー（失念IDとid.Valueが渡る。
			friendButton.GetComponent<frendElement>()._friendName = id.Value;
			friendButton.GetComponent<frendElement>()._fiendUserId = id.Key;
			friendButton.GetComponent<frendElement>()._FriendList = this;
		}

		// The grid repositions the new children once the flag is set.
		_GridReposition.repositionNow = true;
	}

	// フレンド一覧を開く
	public void OnClickOpen()
	{
		// タッチしたらアクティブにしてOnEnable();
		this.gameObject.SetActive(true);
	}

	// フレンド一覧を閉じる
	public void OnClickClose()
	{
		// タッチしたら非アクティブにしてOnDisable();
		this.gameObject.SetActive(false);
	}

}
