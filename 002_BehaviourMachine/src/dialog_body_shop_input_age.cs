/*
 * Takes a birthday from three labels, checks it, asks the user to confirm it, and on confirmation
 * registers the age for the current shop item. Validation fills the padded strings, the birthday
 * and isAdult, which the confirm dialog and its yes callback then read, so it must run first.
 */
using UnityEngine;

public class dialog_body_shop_input_age : UIParts2 {
	public System.Action onSuccess;

	bool isAdult;

	string birthday = string.Empty;
	string yearStr = string.Empty;
	string monthStr = string.Empty;
	string dayStr = string.Empty;
	
	public void OnClickOk () {
		// The OK button is disabled during handling and re-enabled after a 0.5 wait on both the
		// failure path and the success path.
		_UIButtonDic["btn_yes"].GetComponent<BoxCollider>().enabled = false;
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);

		if(!this.Validation()) {
			// エラー表示&&無効化解除
			CoroutineExtensions.WaitThenCallbackRoutine(GameCoreRoot.instance, 0.5f, () => {
				_UIButtonDic["btn_yes"].GetComponent<BoxCollider>().enabled = true;
			});
			return;
		}

		CoroutineExtensions.WaitThenCallbackRoutine(GameCoreRoot.instance, 0.5f, () => {
			_UIButtonDic["btn_yes"].GetComponent<BoxCollider>().enabled = true;
		});

		DialogManager.OpenDialogTwoButton("誕生日入力内容の確認", "あなたの生年月日は以下の内容で正しいですか？\n\n" + yearStr + "年" + monthStr + "月" + dayStr + "日\n\n[d54838]※年齢は一度登録すると変更する事ができません[-]", "はい", "いいえ",
		() => {
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
			// RegisterAge receives !isAdult, so true means under 20; the birthday is in yyyy-MM-dd
			// form.
			parts_shop_buy.currentShopItem.RegisterAge(!isAdult, birthday, onSuccess); 
			DialogManager.CloseAll();
		},
		() => {
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
			DialogManager.Close();
		},
		() => {
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
			DialogManager.Close();
		}
		);
	}

	public void OnClickNo () {
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
		DialogManager.Close();
	}

	private bool Validation() {
		// Padding lets short input parse; for example, month 7 becomes 07 and year 5 becomes 0005.
		yearStr = _UILabelDic["lbl_Year"].text.PadLeft(4, '0');
		monthStr = _UILabelDic["lbl_Month"].text.PadLeft(2, '0');
		dayStr = _UILabelDic["lbl_Day"].text.PadLeft(2, '0');

		System.DateTime date;

		// Impossible dates, such as month 13 or day 31 in a 30-day month, fail the parse and show
		// an error.
		if (!System.DateTime.TryParse(yearStr + "/" + monthStr + "/" + dayStr, out date)) {
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);
			DialogManager.OpenDialogOneButton("入力エラー", "入力内容が不正です", "OK",
			() => {
					DialogManager.Close();
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
			},
			() => {
					DialogManager.Close();
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
			}
			);
			return false;
		}

		System.DateTime today = System.DateTime.Today;
		// Adult means born on or before the same day 20 years back: a person born exactly 20 years
		// before today counts, and one born a day later does not. Future dates are rejected before
		// this check.
		System.DateTime border = new System.DateTime(today.Year - 20, today.Month, today.Day);

		if (date.CompareTo(today) > 0) {
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);

			DialogManager.OpenDialogOneButton("入力エラー", "指定された日にちに誤りがあります。", "OK",
			() => {
					DialogManager.Close();
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
			},
			() => {
					DialogManager.Close();
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
			}
			);
			return false;
		}

		birthday = date.ToString("yyyy-MM-dd");
		isAdult = date.CompareTo(border) <= 0;

		return true;
	}
}
