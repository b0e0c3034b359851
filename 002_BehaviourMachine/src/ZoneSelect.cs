using UnityEngine;

/// <summary>
/// 目的地エリアのUI制御
/// </summary>
public class ZoneSelect : MonoBehaviour
{
	public GameObject overRay;	// BOSS場所エリア
	
	public bool isClear;
	
	// 目的地エリアとプレイヤーが重なっているか
	public bool isOverRay;
	
	// UIスタイル変更
	public bool isBoss;
	
	/// <summary>
	/// 目的地エリアのアクティブ状態を変える
	/// </summary>
	/// <param name="value">
	/// A <see cref="System.Boolean"/>
	/// </param>
	public void SetActiveButton(bool value)
	{
		// Both components are required. A missing UISprite or UIButton throws here.
		UISprite spRender = GetComponent<UISprite>();
		UIButton btn = GetComponent<UIButton>();
		
		// Boss styling takes precedence over cleared styling. The disabled sprite is set the same
		// so the look does not change when disabled.
		if (isBoss)
		{
			btn.normalSprite = "btn_area_boss";
			btn.disabledSprite = "btn_area_boss";
			spRender.spriteName = "btn_area_boss";
		}
		else if(isClear)
		{
			btn.normalSprite = "btn_area_on";
			btn.disabledSprite = "btn_area_on";
			spRender.spriteName = "btn_area_on";
		}
		else
		{
			btn.normalSprite = "btn_area_off";
			btn.disabledSprite = "btn_area_off";
			spRender.spriteName = "btn_area_off";
		}
		
		btn.isEnabled = value;
	}
	
	/// <summary>
	/// 目的地エリアのアクティブ状態を取得する
	/// </summary>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public bool GetActiveButton()
	{
		UIButton b = GetComponent<UIButton>();
		if (b)
		{
			return b.isEnabled;
		}
		return false;
	}
	
	/// <summary>
	/// 目的地エリアの強調表示のアクティブ状態を変更する
	/// </summary>
	/// <param name="value">
	/// A <see cref="System.Boolean"/>
	/// </param>
	public void setOverRayActive(bool value)
	{
		isOverRay = value;
		// The overlay must carry a TweenAlpha when it is assigned.
		if (overRay)
		{
			TweenAlpha tw = overRay.GetComponent<TweenAlpha>();
			tw.enabled = value;
			overRay.SetActive(value);
		}
	}

	public void Click()
	{
		ZoneManager.instance.SendEvent(gameObject.name);
		ZoneManager.instance.SendEventStage(gameObject.name);
		// 選択状態に
		isClear = true;
		SetActiveButton(true);
	}
}
