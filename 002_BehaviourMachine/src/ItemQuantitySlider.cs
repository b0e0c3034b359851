/*
 * Lets the player choose a purchase count, either by dragging a slider or with plus and minus
 * buttons, and shows the count and its total price. Show must run first, because it stores the
 * limits, places the slider and hooks the drag callbacks. While a drag is in progress, Update
 * turns the slider position into a count every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemQuantitySlider : MonoBehaviour
{
	private IDictionary _ItemData;
	public UILabel _TxCount;
	public UILabel _TxTotalPrice;
	public UISlider _Slider;
	public int _Num;
	public int _Count;
	public int _Max;
	public int _Min;
	public int _UnitPrice;
	private bool _Pressd;

	public void Show (int unit_price, int cnt, int min_num, int max_num)
	{
		_Count = cnt;
		// The upper limit is capped at 999 whatever max_num is passed in.
		_Max = 999;
		_Min = min_num;
		_UnitPrice = unit_price;
		if (max_num < _Max) {
			_Max = max_num;
		}
		this._Slider.value = (float)_Count / _Max;
		EventDelegate.Add (this._Slider.onChange, new EventDelegate.Callback (this.OnScrollBar));
		this._Slider.onDragFinished = new UIProgressBar.OnDragFinished (this.OnScrollBarFinished);
		Invalidate ();
	}
		
	private void OnScrollBar(){
		_Pressd = true;
	}

	private void OnScrollBarFinished(){
		_Pressd = false;
	}


	void Update(){
		if (this._Pressd) {
			// Example: with _Max 50 and a slider value of 0.37, the count truncates to 18. Any
			// result below _Min is raised to _Min.
			this._Count = (int)(this._Max * this._Slider.value);
			if (this._Count < this._Min)
				this._Count = this._Min;
			this.Invalidate ();
		}
	}

	public void Plus(){

		if (this._Max > this._Count) {
			this._Count = this._Count + 1;
			_Slider.value = (float)_Count / _Max;
			Invalidate ();
		}
		this._Pressd = false;
	}

	public void Minus(){

		if (this._Count > this._Min) {
			this._Count = this._Count - 1;
			_Slider.value = (float)_Count / _Max;
			Invalidate ();
		}
		this._Pressd = false;
	}

	private void Invalidate(){
		
		this._TxCount.text = this._Count.ToString();
		this._TxTotalPrice.text = (this._UnitPrice * this._Count).ToString("N0") + " Gold";

	}
}
