//
//  locationIconList.cs
//
using UnityEngine;

public class locationIconList : UIParts2 {
	
	public locationIconList () {}
	
	/// <summary>
	/// The icon is chosen by activating the switcher child named after the number, so child names
	/// must be the decimal strings.
	/// </summary>
	public void SetLocationIcon (int locationIconNumber) {
		_SwitcherRootDic ["locationIconList"].Activate (locationIconNumber.ToString());
	}
}
