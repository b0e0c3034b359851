/*
 * Reward list dialog. SetItem instantiates one card per reward under the grid, and SetUIGrid must
 * follow so the cards are laid out and the scroll view is rewound. OnOk plays a sound, runs the
 * stored action once and hides the dialog.
 */
using System;
using UnityEngine;

public class PanelDialogLoginBonus : BaseDialogEffect
{
	public System.Action action;
	
	public UIGrid dialogUIGrid;
	public GameObject containerGiftCard;
	public UIScrollView uiScrollView;
	
	protected override void Awake ()
	{
		base.Awake();
		//OKボタン押下アクション
        action = new System.Action(delegate
        {
            LoginBonusNewUI2.GoTownScene();
        });
	}
	
	public void SetItem(int commodity_type, int commodity_id, int commodity_num)
    {
    	GameObject cGg = UnityEngine.Object.Instantiate(containerGiftCard) as GameObject;
    	// The count is prefixed with "x", e.g. 3 becomes "x3".
    	cGg.GetComponent<ContainerGiftCard>().SetContainerGiftCard(commodity_type, commodity_id, "x" + commodity_num.ToString());
        cGg.transform.parent = dialogUIGrid.transform;
        cGg.transform.localScale = new Vector3(1f, 1f, 1f);
    }
	
	public void SetUIGrid()
	{
		dialogUIGrid.repositionNow = true;
		uiScrollView.ResetPosition();
	}
	
	public void SetAction(System.Action action)
	{
		//actionを消した後に呼ばれる
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance.StartCoroutine(Util.WaitFrame(() => {
			this.action = action;
		}));
	}
	
	public void SetMessage(string msg)
	{
	}
	//-------------------------------
	// OK ボタンイベントハンドラ 
	//-------------------------------
	public void OnOk()
	{
		// action is cleared after it runs, so further presses do nothing until SetAction supplies
		// a new one.
		if(action != null) {
            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0, false, -1, 0.05f);
            action();
			action = null;
			Hide();
		}
	}
}
