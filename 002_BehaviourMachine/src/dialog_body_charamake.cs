/*
 * Fills the character-creation confirmation labels. Gender 1 selects one text and any other value
 * selects the other. Each type number is shown after a fixed prefix.
 */
using UnityEngine;

public class dialog_body_charamake : UIParts2
{
	public void SetBody(string name, int gender, int faceType, int hairType, int voiceType ,bool isTutorial)
	{
		_UILabelDic["lbl_Name"].text = name;

		// localeによって男女表記判定を変更しているため、ラベルを直接渡している。
		if (gender == 1) {
			_UILabelDic["lbl_Sex"].text = "男";
		} else {
			_UILabelDic["lbl_Sex"].text = "女";
		}

		_UILabelDic["lbl_Face"].text = "タイプ" + faceType.ToString();
		_UILabelDic["lbl_Hair"].text = "タイプ" + hairType.ToString();
		_UILabelDic["lbl_Voice"].text = "タイプ" + voiceType.ToString();
		// Both branches set the same question. Only the tutorial branch fills the alert line;
		// otherwise it is emptied.
		if(isTutorial) {
			_UILabelDic["lbl_AreyouOK"].text = "この内容でよろしいですか？";
			_UILabelDic["lbl_Alert"].text = "※後から変更可能です";
		} else {
			_UILabelDic["lbl_AreyouOK"].text = "この内容でよろしいですか？";
			_UILabelDic["lbl_Alert"].text = string.Empty;
		}
	}
}
