/*
 * User avatar icon whose face texture is captured asynchronously by UserIconCaptureManager from
 * gender, hair, face, head and body values. SetUserIcon stores the values and hides and clears the
 * texture. The capture callback then shows the texture and sets IsIconLoaded. On each update while
 * the texture is shown, a RenderTexture that reports not created triggers a new capture with the
 * stored values. The frame button takes click and long-click handlers, and a switcher shows
 * favorite state.
 */
using UnityEngine;

public class parts_user_icon : UIParts2 {
	public PublicUserData _PublicUserData;

	public bool IsIconLoaded;

	public int _Gender;
	public int _Hair;
	public int _Face;
	public int _Head;
	public int _Body;


	public bool needsRecreate {
		get {
			RenderTexture renderTexture = _UITextureDic [ "tex_face" ].mainTexture as RenderTexture;
			// False when the texture is missing or is not a RenderTexture.
			return renderTexture && ( ! renderTexture.IsCreated() );
		}
	}

	public void SetUserIcon(int aGender , int aHair, int aFace , int aHead, int aBody) {
		_Gender = aGender;
		_Hair = aHair;
		_Face = aFace;
		_Head = aHead;
		_Body = aBody;

		_UITextureDic["tex_face"].mainTexture = null;
		_UITextureDic["tex_face"].gameObject.SetActive( false );
		IsIconLoaded = false;

		// Gender is passed as true only when it equals 1. Hair and face are sent as two-digit
		// strings, for example 7 becomes "07"; head and body are sent unpadded.
		SingletonExecInEditNoLateUpdate<UserIconCaptureManager>.instance.RequestCapture(aGender == 1, aHair.ToString("D2"), aFace.ToString("D2"), aHead.ToString(), aBody.ToString(), (Texture texture) => {
			_UITextureDic["tex_face"].mainTexture = texture;
			_UITextureDic["tex_face"].gameObject.SetActive( true );
			IsIconLoaded = true;
		});

		
	}

	protected override void UpdateRun() {
		base.UpdateRun();

		// Checks only while the face object is active. SetUserIcon hides it until the capture
		// completes, so no second request fires while one is pending.
		if ( _UITextureDic [ "tex_face" ].gameObject.activeInHierarchy ) {
			if ( needsRecreate ) {
				SetUserIcon(_Gender, _Hair, _Face, _Head, _Body);
			}
		}
	}

	public void SetOnClick(System.Action aOnClick) {
		_UIButtonDic["spr_frame"].SetOnClick(aOnClick);
	}

	public void SetOnLongClick(System.Action aOnClick) {
		//長押し登録
		_UIButtonDic["spr_frame"].SetOnLongClick(aOnClick);
	}

	public void SetFriendStatus( FriendStatus fs ){
		// Statuses other than Friend and Favorite leave the switcher as it was.
		if( fs == FriendStatus.Friend ){
			_SwitcherRootDic["swt_favo"].Activate("spr_Offfavo");
		}

		if( fs == FriendStatus.Favorite ){
			_SwitcherRootDic["swt_favo"].Activate("spr_Onfavo");
		}
	}
	//お気に入り表示正常化までの非表示用メソッド
	public void favoDisable(){
		_SwitcherRootDic["swt_favo"].gameObject.SetActive( false );
	}
}
