/*
 * Per-button data filled in by friendList: the friend's name, user id and owning list.
 */
using UnityEngine;

public class frendElement : MonoBehaviour {

	public string _friendName;
	public int _fiendUserId;
	public friendList _FriendList;

	public void OnClick()
	{
	}
	
	void Start () {
		
	}
	
	void Update () {
		
	}
}
