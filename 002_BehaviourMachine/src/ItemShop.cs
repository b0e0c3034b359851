/*
 * Controls the shop window. It fades the root panel in and out, swaps between the product list and
 * the purchase history, and on close restores player movement and the Android back-button handler.
 * OpenShop itself only shows a one-button dialog, and both its confirm and cancel callbacks play a
 * sound and load the title scene. Closing is skipped while the current shop item reports IsBuy.
 * Otherwise the fade-out coroutine hides the root, fires OnClose once and brings the list back in
 * front of the history.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class ItemShop : SingletonMonoBehaviour<ItemShop>
{
	public GameObject shop;
	public GameObject shopHistory;
	public GameObject shopRoot;
	public UITexture bg;
	public UIButton closeButton;
	public bool isOpen = false;
	public bool isLoadedShopItem = false;

	public event System.Action OnClose;

	public void OpenShop()
	{
        DialogManager.OpenDialogOneButton(string.Empty, "現在コアストーンの\n購入はできません。", "OK", 
            delegate { SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1); SceneManager.LoadTitleScene(); },
            delegate { SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1); SceneManager.LoadTitleScene(); });
	}

    private IEnumerator OpenShopFade()
    {
        var _rootPanel = shopRoot.GetComponent<UIPanel>();

        _rootPanel.alpha = 0;
        shopRoot.gameObject.SetActive(true);
        closeButton.gameObject.SetActive(true);

		while (_rootPanel.alpha < 1f) {
			_rootPanel.alpha = _rootPanel.alpha + 0.2f;
			yield return new WaitForSeconds(0.05f);
		}
    }

	/// <summary>
	/// backButtonFlag is passed on to the fade, so TownUIManager.Close is skipped when the close
	/// came from the back button.
	/// </summary>
	public void CloseShop(bool backButtonFlag = false)
	{
		if(parts_shop_buy.currentShopItem == null 
			|| (parts_shop_buy.currentShopItem != null && !parts_shop_buy.currentShopItem.IsBuy))
		{
			isOpen = false;
			if (PlayerCharacter.LocalPlayer != null)
			{
				PlayerCharacter.LocalPlayer.dontMove = false;
			}
			SoundManager.instance.PlaySE(1, 2);

			StartCoroutine (CloseShopFade(backButtonFlag));
            // The back button is routed to the town title dialog only when no town UI body is
            // current, or to the battle map menu in a battle map scene outside town. In any other
            // case the handler is left as it was.
            if (SceneManager._isTownScene && 
                TownUIManager.instance._UIBodyCur == null)
            {
                InputManager.instance.SetAndroidBackButtonDelegate(TownUIManager.instance.GoTitleDialog);
            }else if(!SceneManager._isTownScene && SceneManager._isBattleMapScene)
            {
                InputManager.instance.SetAndroidBackButtonDelegate(BattleMapScene.instance.OpenMenu);
            }
		}
	}

	private IEnumerator CloseShopFade(bool backButtonFlag = false)
	{
		if (!backButtonFlag && TownUIManager.instance != null)
		{
			TownUIManager.instance.Close ();
		}
		var rootPanel = shopRoot.GetComponent<UIPanel>();


		// Alpha drops by 0.2 every 0.05 s, so a fully opaque panel is hidden after five steps,
		// about a quarter of a second.
		while (rootPanel.alpha > 0) {
			rootPanel.alpha = rootPanel.alpha - 0.2f;
			yield return new WaitForSeconds(0.05f);
		}

		shopRoot.gameObject.SetActive (false);
		closeButton.gameObject.SetActive(false);

		// Handlers are cleared after being called, so each OnClose subscription runs for one close
		// only.
		if (OnClose != null) {
			OnClose ();
			OnClose = null;
		}
		if (shopHistory.activeSelf) {
			shop.SetActive (true);
			shopHistory.SetActive (false);
		}
	}

	public void OpenHistory()
	{
		StartCoroutine (PanelFade (shopHistory, shop));
	}

	public void CloseHistory()
	{
		SoundManager.instance.PlaySE(1, 2);
		StartCoroutine (PanelFade (shop, shopHistory));
	}

	/// <summary>
	/// Fades closeObj out completely before fading openObj in, then deactivates closeObj. openObj
	/// is set to alpha 0 before activation so it stays invisible during the first fade.
	/// </summary>
	private IEnumerator PanelFade(GameObject openObj, GameObject closeObj){
		var openPanel = openObj.GetComponent<UIPanel> ();
		var closePanel = closeObj.GetComponent<UIPanel> ();
		openPanel.alpha = 0;
		openObj.gameObject.SetActive (true);

		while (closePanel.alpha > 0) {
			closePanel.alpha = closePanel.alpha - 0.2f;
			yield return new WaitForSeconds(0.05f);
		}

		while (openPanel.alpha < 1f) {
			openPanel.alpha = openPanel.alpha + 0.2f;
			yield return new WaitForSeconds(0.05f);
		}

		closeObj.SetActive (false);
	}

	/// <summary>
	/// When the product list is showing, the back button closes the whole shop. Otherwise the
	/// history is showing, and the button returns to the list.
	/// </summary>
	public void onBackButton(){
		if (shop.activeSelf) {
			CloseShop (true);
		} else {
			CloseHistory ();
		}
	}
}
