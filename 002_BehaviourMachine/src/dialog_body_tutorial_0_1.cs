/*
 * Three-page map tutorial driven by a page counter. Open resets the counter to page 0 and shows
 * the dialog. Each OnNextPage call moves to the next page's text and texture, and a call past page
 * 2 closes it.
 */
using UnityEngine;

public class dialog_body_tutorial_0_1 : UIParts2 {

	private int page;

	public SwitcherRoot root;

	public UILabel title;

	public UILabel desc;

	public UILabel guid;

	public UILabel btnLabel;

	public void Open() {
		this.page = 0;
        this.guid.text = "マップ説明1/3";
        this.title.text = "敵との接触";
        this.desc.text = "マップ画面では、画面スワイプで移動できるぞ。\n敵のシンボルに触れるとバトルに突入だ。";
        this.btnLabel.text = "次へ";

		this.SetActiveTransition( true, false );
	}

	private void Close() {
		// Closing lets the local player move again.
		PlayerCharacter.LocalPlayer.dontMove = false;
		this.SetActiveTransition( false, false );
	}

	/// <summary>
	/// Page 1 and 2 update the text and activate "texture_1" or "texture_2". A third call makes
	/// page 3, which closes without touching the labels.
	/// </summary>
	public void OnNextPage() {
		this.page += 1;
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3, 0, false);
		if(this.page == 1) {
            this.title.text = "結界について";
            this.desc.text = "結界を張っている敵は、撃破すると通過できるぞ。";
			this.btnLabel.text = "次へ";
		}else if(this.page == 2) {
            this.title.text = "ターゲットについて";
            this.desc.text = "ターゲットとなっている\n敵シンボルを倒すとクエストクリアだ。";
            this.btnLabel.text = "OK";
		}else {
			this.Close();
			return;
		}

        // The counter is zero-based, so page 2 shows "マップ説明3/3".
        this.guid.text = "マップ説明" + (this.page + 1).ToString() + "/3";
        this.root.Activate("texture_" + this.page.ToString());
	}
}
