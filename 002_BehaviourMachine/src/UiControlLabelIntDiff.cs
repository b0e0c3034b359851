/*
 * Shows the last change in _CompareFrom's value as "(+n)" in _ColorPlus or "(-n)" in _ColorMinus,
 * and stays blank while the earlier value is 0.
 */
using UnityEngine;

public class UiControlLabelIntDiff : UiControlLabelInt
{
	public UiControlLabelInt _CompareFrom;
	public Color _ColorPlus = Color.red;
	public Color _ColorMinus = Color.blue;

	int _Before = 0;
	int _Diff = 0;
	string _Wrapped = string.Empty;

	int _LastFrame = 0;

	protected override void OnEnableRun()
	{
		_Comma = _CompareFrom._Comma;

		_Before = 0;
		_Diff = 0;
		_LastFrame = 0;
	}

	protected override void UpdateBoth()
	{

		if(!_CompareFrom)
		{
			return;
		}

		// Example: values 100 then 120. The first diff equals 100, so the label is blank; the next
		// change sets _Before to 100, showing (+20).
		if(_CompareFrom._Value!=_LastFrame)
		{
			_Before = _LastFrame;
		}

		_Diff = _CompareFrom._Value - _Before;

		if(_Diff == _CompareFrom._Value)
		{
			text = string.Empty;
		}
		else
		{
			_Value = _Diff;

			base.UpdateBoth();

			if(_Value > 0)
			{
				
				// Skipped when base left the already wrapped text unchanged, which avoids
				// "(+(+20))".
				if(text != _Wrapped) text = "(+"+text+")";
				
				uiLabel.color = _ColorPlus;
			}
			else
			{
				if(text != _Wrapped) text = "("+text+")";
				
				uiLabel.color = _ColorMinus;
			}
			_Wrapped = text;
		}


		_LastFrame = _CompareFrom._Value;
	}
}
