/*
 * On submit, passes the UIInput text through StringExtention.SafeSubstringInByte with
 * mMaxByteCount and mirrors the result to the label; if no input is assigned, the one on the same
 * GameObject is used.
 */
using UnityEngine;

public class UIInputLimited : MonoBehaviour
{
	public UIInput mUIInput;

	public int mMaxByteCount;

	private void Awake()
	{
		if (mUIInput == null)
		{
			mUIInput = base.GetComponent<UIInput>();
		}
		EventDelegate.Add(mUIInput.onSubmit, OnSubmit);
	}

	private void OnSubmit()
	{
		mUIInput.value = StringExtention.SafeSubstringInByte(mUIInput.value, mMaxByteCount);
		mUIInput.label.text = mUIInput.value;
	}
}
