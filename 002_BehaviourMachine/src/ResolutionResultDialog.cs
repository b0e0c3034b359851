/*
 * Result dialog whose OK and close buttons both just hide it.
 */
using UnityEngine;

public class ResolutionResultDialog : MonoBehaviour 
{
	public UIButton _okBtn;
	public UIButton _closeBtn;
	//--------------------------------------------
	private void Awake()
	{
		//--------
		AddBtnDelegate(_okBtn,OnOkBtn);
		AddBtnDelegate(_closeBtn,OnCloseBtn);
	}
	//--------------------------------------------
	private void OnOkBtn()
	{
		gameObject.SetActive(false);
	}
	//--------------------------------------------
	private void OnCloseBtn()
	{
		gameObject.SetActive(false);
	}
	//--------------------------------------------
	private void AddBtnDelegate(UIWidgetContainer wiget,EventDelegate.Callback callback)
	{
		// Registers the callback only for a non-null UIButton, so an unassigned button is skipped.
		if( wiget != null && wiget is UIButton){
			UIButton button = (UIButton)wiget;
			EventDelegate.Add(button.onClick,callback);
		}
	}
	//--------------------------------------------
}
