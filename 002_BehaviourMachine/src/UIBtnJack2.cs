/*
 * Adds a UIBtn, and with it press scaling, to each collected button that lacks one.
 */
using UnityEngine;

/// <summary>
/// ボタンを押したら、button scaleを呼び出して拡縮する
/// </summary>
public class UIBtnJack2 : UICollecter2
{
	protected override void OnSetDic()
	{
		foreach (var aUIButton in _UIButtonDic)
		{
			if (!aUIButton.Value.gameObject.GetComponent<UIBtn>())
			{
				aUIButton.Value.gameObject.AddComponent<UIBtn>();//拡縮機能追加
			}
		}
	}
}
