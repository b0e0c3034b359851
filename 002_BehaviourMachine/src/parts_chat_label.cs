/*
 * Chat label that follows a world transform through LinkUIToWorld and shows colored text, white
 * when no color is given.
 */
using UnityEngine;

public class parts_chat_label : LordaVik
{
	[SerializeField]
	private UILabel _UILabel;
	[SerializeField]
	private LinkUIToWorld _LinkUIToWorld;

	public bool _IsPlayer;

	public static int _PopCount = 0;

	public void SetConstraint( Transform target )
	{
		_LinkUIToWorld._TraLinkWorldTarget = target;
		_LinkUIToWorld.ApplyLinkingImmediately();
	}

	public void SetText( string text, Color color = default(Color) )
	{
		_UILabel.text = text;
		// default(Color) is transparent black, so omitting the color or passing that value gives
		// white.
		if ( color == default( Color ) ){ color = Color.white; }
		_UILabel.color = color;
	}
}
