//
//  parts_TapScreen.cs
//
using UnityEngine;

/// <summary>
/// Parts class with no behaviour of its own beyond UIParts2.
/// </summary>
public class parts_TapScreen : UIParts2 {

	public parts_TapScreen () {}
}
