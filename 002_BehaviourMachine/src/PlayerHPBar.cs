/*
 * Sets the HP bar color from a number: it activates that color under the "Full" switcher and makes
 * that color's sprite the progress bar foreground.
 */
using UnityEngine;

public class PlayerHPBar : UIParts2
{	
	public enum HPBarColorType
	{
		/// <summary>
		/// Numbering starts at 1, so callers pass 1 for blue through 4 for pink.
		/// </summary>
		blue = 1,
		green,
		yellow,
		pink
	}

	public UIProgressBar _UIProgressBar;

	public HPBarColorType culHpBarColorType;

	public void ChangeHPBarColor(int number)
	{
		string hpBarColorName = "Blue";
		switch((HPBarColorType)number){
		case HPBarColorType.blue:
			hpBarColorName = "Blue";
			break;
		case HPBarColorType.green:
			hpBarColorName = "Green";
			break;
		case HPBarColorType.yellow:
			hpBarColorName = "Yellow";
			break;
		case HPBarColorType.pink:
			hpBarColorName = "Pink";
			break;
		// Unknown numbers produce an empty key for both lookups below.
		default:
			hpBarColorName = string.Empty;
			break;
		}

		_SwitcherRootDic["Full"].Activate(hpBarColorName);

		_UIProgressBar.foregroundWidget = _UISpriteDic[hpBarColorName];
		culHpBarColorType = (HPBarColorType)number;
	}
}
