/*
 * Reports a button's pressed state. A held key named by _KeyBind counts as pressed; otherwise
 * Pressed reads the flag that OnPress writes on the object returned by
 * Instance<ButtonPrefabStorage>(), so both use one flag.
 */
using UnityEngine;

public class ButtonPrefabStorage : PrefabStorage
{
	protected bool _Pressed;


	public virtual bool Pressed
	{
		get
		{
			// 通常はこっち
			if( !string.IsNullOrEmpty( _KeyBind ) && Input.GetKey( _KeyBind ) )
			{
				return true;
			}

			return this.Instance<ButtonPrefabStorage>()._Pressed;
		}

		set
		{
			_Pressed = value;
		}
	}

	// ボタンを押したとき
	public void OnPress( bool press )
	{
		this.Instance<ButtonPrefabStorage>()._Pressed = press;
	}

	protected override void Awake()
	{
		base.Awake();
		
	}


	public string _KeyBind;
	public bool _SkillButton;

	public UIButton _UIButton;

	void Start ()
	{
		_UIButton = this.GetComponent<UIButton>();
	}


	// Update is called once per frame
	private void Update ()
	{

	}
}
