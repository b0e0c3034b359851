/*
 * Forwards text to the UILabel on this object, fetched on first access or in StartEdit.
 */
using UnityEngine;

public class UiControlLabel : UiControlBase
{
	UILabel _UILabel;
	
	public UILabel uiLabel
	{
		get
		{
			if(!_UILabel)
			{
				_UILabel = GetComponent<UILabel>();
			}
			return _UILabel;
		}
	}
	
	public string text
	{
		get
		{
			return uiLabel.text;
		}
		
		set
		{
			uiLabel.text = value;
		}
	}
	
	
	protected override void StartEdit()
	{
		_UILabel = GetComponent<UILabel>();
	}
}
