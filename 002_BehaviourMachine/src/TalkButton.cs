/*
 * Reports pressed while the key named in keyBind is held, or else the state from the last NGUI
 * OnPress.
 */
using UnityEngine;

// 会話ボタンのベースの仕組み
public class TalkButton : SingletonMonoBehaviour<TalkButton>
{
	protected bool _pressed;
	
	public string keyBind;

	public virtual bool Pressed
	{
		get
		{
			if (!string.IsNullOrEmpty(keyBind) && Input.GetKey(keyBind))
			{
				return true;
			}
			return _pressed;
		}
	}
	
	public void OnPress(bool press)
	{
		_pressed = press;
	}
}
