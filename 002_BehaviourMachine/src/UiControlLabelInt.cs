/*
 * Shows _Value as label text, rewriting it only when it differs from the last shown value.
 * int.MaxValue clears the text, and _Comma adds thousands separators.
 */
using UnityEngine;

public class UiControlLabelInt : UiControlLabel
{
	public int _Value = 0;
	public bool _Comma = false;

	int currentValue = 0;

	void updateLabelText()
	{
		if(currentValue==int.MaxValue)
		{
			text = null;
		}
		else if(_Comma)
		{
			// Example: 1234567 becomes 1,234,567, and 0 stays 0.
			text = string.Format("{0:#,0}",currentValue);
		}
		else
		{
			text = currentValue.ToString();
		}
	}

	protected override void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun();

		currentValue = _Value;
		updateLabelText();
	}

	protected override void UpdateBoth()
	{
		if(_Value!=currentValue)
		{
			currentValue = _Value;

			updateLabelText();
		}
		
		base.UpdateBoth();
	}
}
