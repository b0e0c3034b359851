/*
 * Paged tutorial dialog that shows titleList, descList and textureList side by side, one index per
 * page. Open shows page 0 and blocks the Android back button. Each OnNextPage shows the next page
 * until the pages run out, then Close restores the back button for the town or battle map scene,
 * lets the player move, runs onClose and destroys the dialog.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class dialog_body_tutorial : UIParts2
{
	public List<string> titleList = new List<string>();
	public List<string> descList = new List<string>();
	public List<Texture> textureList = new List<Texture>();
	private int page;

	public void Open(System.Action onClose = null)
	{
		this.onClose = onClose;
		page = 0;
		this.SetActiveTransition(true);
		this.UpdatePage();
		
		// 戻るボタンを無効に
		InputManager.instance.SetAndroidBackButtonDelegate ( () => {} ) ;
	}
	
	private void Close()
	{
		if(SceneManager._isTownScene){
			InputManager.instance.SetAndroidBackButtonDelegate ( TownUIManager.instance.GoTitleDialog ) ;
		}else if(SceneManager._isBattleMapScene){
			InputManager.instance.SetAndroidBackButtonDelegate ( BattleMapScene.instance.OpenMenu ) ;
		}

		PlayerCharacter.LocalPlayer.dontMove = false;

		this.SetActiveTransition ( false ) ;

		// onClose is cleared after it runs, so the fallback in OnDestroyRun does not run it a
		// second time.
		if ( this.onClose != null )
		{
			this.onClose () ;
			this.onClose = null ;
		}
		
		Destroy ( this.gameObject ) ;		
	}
	
	protected override void OnDestroyRun () 
	{
		base.OnDestroyRun () ;
		
		// Runs onClose when the dialog is destroyed without going through Close, and logs an error
		// when it does.
		if ( this.onClose != null )
		{
			this.onClose () ;
			this.onClose = null ;
			Debug.LogError ( "予備処理が走った dialog_body_tutorial onClose()" ) ;
		}
	}

	public void OnNextPage()
	{
		SoundManager.instance.PlaySE(1, 1,0,false,-1,0.05f);

		// UpdatePage has already moved page past the page on screen. With three titles, Open shows
		// page 0 and page becomes 1, two taps show pages 1 and 2, and the third tap finds 3 < 3
		// false and closes.
		if(this.page < this.titleList.Count){
			this.UpdatePage();
		}else{
			this.Close();
		}
	}
	
	private void UpdatePage(){
		// descList and textureList need at least as many entries as titleList.
		this._UILabelDic["lbl_title"].text = this.titleList[this.page];
		this._UILabelDic["lbl_desc"].text = this.descList[this.page];
		// The button reads "OK" only on the last page, when page equals Count - 1.
		this._UILabelDic["lbl_ok"].text = this.page < this.titleList.Count - 1 ? "次へ" : "OK";
		
		this._UITextureDic["texture"].mainTexture = textureList[this.page];
		
		this.page ++;
	}

	protected override void UpdateRun ()
	{
		base.UpdateRun ();
		
		// The OK button is shown only while a local player exists.
		if ( PlayerCharacter.LocalPlayer != null )
		{
			this._UIButtonDic [ "btn_ok" ].gameObject.SetActive ( true  ) ;
		}
		else
		{
			this._UIButtonDic [ "btn_ok" ].gameObject.SetActive ( false ) ;
		}
	}
	
	private static System.Action clk;
	public bool isPageGuid;
	public string guid;
	public System.Action onClose;
}
