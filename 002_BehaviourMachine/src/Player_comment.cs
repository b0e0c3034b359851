/*
 * Keeps a UIInput and its label in step, so that an empty comment field shows a gray placeholder
 * prompt until it is selected, and typed text stays on one line. Awake must run first: it caches
 * the UIInput, seeds its value from the label and hooks OnChange, and both Update and OnChange
 * rely on that.
 */
using UnityEngine;

public class Player_comment : MonoBehaviour {

	public UILabel _lbl;

	UIInput mUIInput;
	// Use this for initialization
	void Start () {}

	// Update is called once per frame
	void Update () {

		if (_lbl != null)
		{
			if (mUIInput.isSelected)
			{
				if (_lbl.text == "タップでコメント入力できます。")
				{
					_lbl.text = string.Empty;
					mUIInput.value = string.Empty;
					_lbl.color = Color.white;

				}
			}
			else
			{
				// A single space counts as empty because OnChange stores " " when the entry is
				// cleared.
				if (_lbl.text == string.Empty || _lbl.text == " ")
				{
					_lbl.text = "タップでコメント入力できます。";
					_lbl.color = Color.gray;
				}
			}

		}

	}
	void Awake()
	{
		mUIInput = GetComponent<UIInput>();
		mUIInput.value = mUIInput.label.text;
		EventDelegate.Add(mUIInput.onChange, OnChange);
	}


	public void OnChange()
	{
		// Line breaks are stripped. Whitespace-only input is then turned into a single space, so
		// the label never ends up with a truly empty string.
		mUIInput.value = mUIInput.value.Replace("\r", string.Empty)
			                          .Replace("\n", string.Empty);
		if (mUIInput.value.Trim() == string.Empty)
		{
			mUIInput.value = string.Empty;
		}
		if (mUIInput.value == string.Empty)
		{
			mUIInput.value = " ";
			_lbl.text = " ";
		}
		else
		{
			_lbl.text = mUIInput.value;
		}
	}

	void OnEnable()
	{
	}

}
