/*
 * A static color palette: custom colors mixed from Unity's built-in colors, a random color, and
 * pass-throughs to Unity's own named colors.
 */
using UnityEngine;
using System;

/// <summary>
/// Unity標準の色にないオシャレカラー
/// </summary>
[Serializable]
public class ColorEx
{
	/// <summary>
	/// The three-argument constructor sets alpha to 1.
	/// </summary>
	public static Color random{ get{ return new Color(UnityEngine.Random.Range(0F, 1F), UnityEngine.Random.Range(0F, 1F), UnityEngine.Random.Range(0F, 1F)); }}
	/// <summary>
	/// Color arithmetic also acts on alpha and is not clamped. Crimson is (1, 0.2, 0.25) with alpha
	/// 1.45, and values above 1 are clamped only when converted to Color32.
	/// </summary>
	public static Color crimson{ get{ return Color.red + Color.green / 5 + Color.blue / 4; }}
	/// <summary>
	/// Half of red plus a third of green leaves alpha at 0.5 + 0.33, about 0.83.
	/// </summary>
	public static Color brown{ get{ return Color.red / 2 + Color.green / 3; }}
	public static Color orange{ get{ return Color.red / 2 + Color.yellow / 2; }}
	public static Color pink{ get{ return Color.red + Color.white / 2; }}
	public static Color purple{ get{ return Color.red / 2 + Color.blue / 2; }}
	public static Color lightPurple{ get{ return Color.red / 2 + Color.blue / 2 + Color.white / 2; }}
	public static Color lightBlue{ get{ return Color.blue / 2 + Color.white / 2; }}
	public static Color lightGreen{ get{ return Color.green / 2 + Color.white / 2; }}
	public static Color lime{ get{ return Color.green / 2 + Color.yellow / 2; }}

	#region Unity既存の色
	public static Color black{ get{ return Color.black; }}

	public static Color blue{ get{ return Color.blue; }}

	public static Color clear{ get{ return Color.clear; }}

	public static Color cyan{ get{ return Color.cyan; }}

	public static Color gray{ get{ return Color.gray; }}

	public static Color green{ get{ return Color.green; }}

	public static Color grey{ get{ return Color.grey; }}

	public static Color magenta{ get{ return Color.magenta; }}

	public static Color red{ get{ return Color.red; }}

	public static Color white{ get{ return Color.white; }}

	public static Color yellow{ get{ return Color.yellow; }}
	#endregion
}
