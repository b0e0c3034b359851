/*
 * Age confirmation shown before a core stone purchase. It explains the monthly spending limits by
 * age. It then either registers the age directly or opens the birthday input dialog or the
 * parental consent dialog.
 */
using UnityEngine;

public class dialog_body_shop_age_confirm : UIParts2
{
	public System.Action onSuccess;

	public bool dispatchParentalWarn;

	/// <summary>
	/// Sets the content.
	/// </summary>
	public void SetBody()
	{
		UILabel lbl_txt=_UILabelDic["lbl_txt"];
		lbl_txt.text = "あなたの年齢によって、ひと月あたりの\nコアストーン購入上限額が変化します。\n\n15歳以下・・・5,000円/月\n16〜19歳・・・10,000円/月\n20歳以上・・・100,000円/月\n\n";
	}

	/// <summary>
	/// Raises the click yes event.
	/// </summary>
	public void OnClickYes () {
		DialogManager.CloseAll();
		Debug.LogError("GameLibHelper.GetAgeData() =" + GameLibHelper.GetAgeData());
		// Passes false and a null birthday to RegisterAge, handing onSuccess on to it.
		parts_shop_buy.currentShopItem.RegisterAge(false, null, onSuccess);
	}

	/// <summary>
	/// Raises the click no event.
	/// </summary>
	public void OnClickNo () {
		DialogManager.Close();

		// dispatchParentalWarn chooses the next step: birthday input bound to OnBuy, or parental
		// consent bound to SendOrder.
		if (!dispatchParentalWarn) {
			DialogManager.OpenShopInputAge(parts_shop_buy.currentShopItem.OnBuy, parts_shop_buy.currentShopItem);
		} else {
			DialogManager.OpenShopShopParentalAuth(parts_shop_buy.currentShopItem.SendOrder);
		}
	}

	public void OnClickAgreement() {
		// The info button's collider is off for a 0.5 wait, so a quick second tap is ignored while
		// the page opens.
		_UIButtonDic["Btn_Info"].GetComponent<BoxCollider>().enabled = false;
		CoroutineExtensions.WaitThenCallbackRoutine(GameCoreRoot.instance, 0.5f, () => { _UIButtonDic["Btn_Info"].GetComponent<BoxCollider>().enabled = true; });
		SingletonMonoBehaviour<WebView>.instance.OpenPage("http://www.publisher-site.example/aos/soularms.html");
	}
}
