/*
 * Extension methods that configure an NGUI button through its UIBtn. Every method but
 * SetScaleEnable adds the UIBtn first if the button has none, so callbacks and colour state always
 * live on that component.
 */
using UnityEngine;

public static class UIButtonExtension
{
	//Scaleの有効を設定できる
	public static void SetScaleEnable(this UIButton aUIButton, bool aEnable)
	{
		UIButtonScale aUIButtonScale = aUIButton.GetComponent<UIButtonScale>();
		// Does nothing when the button has no UIButtonScale.
		if (aUIButtonScale)
		{
			aUIButtonScale.enabled = aEnable;
		}
	}

	public static void SetColorState(this UIButton aUIButton, UIButtonColor.State aState, bool aForce = true, bool aInstant = false)
	{
		UIBtn aUIBtn = aUIButton.GetComponent<UIBtn>();

		if (aUIBtn == null){
			aUIBtn = aUIButton.gameObject.AddComponent<UIBtn>();
		}

		// With aForce set, UIBtn reapplies this state every frame, overriding NGUI's hover and
		// press colours.
		aUIBtn._UseForceColorState = aForce;
		aUIBtn.colorState = aState;
		if (aInstant)
		{
			// aInstant skips the colour transition.
			aUIButton.UpdateColor(true);
		}
	}

	public static void SetDisable(this UIButton aUIButton, bool aDisable, bool aInstant = false)
	{
		UIBtn aUIBtn = aUIButton.GetComponent<UIBtn>();
		
		if (aUIBtn == null){
			aUIBtn = aUIButton.gameObject.AddComponent<UIBtn>();
		}

		// Disabling forces the Disabled colour. Enabling sets Normal and stops forcing, so NGUI
		// colours resume.
		if(aDisable)
		{
			SetColorState(aUIButton, UIButtonColor.State.Disabled, true, aInstant);
		}
		else
		{
			SetColorState(aUIButton, UIButtonColor.State.Normal, false, aInstant);
		}

		// With _IgnoreClick set, OnPress returns early, so no new press is accepted and no click
		// can follow one.
		aUIBtn._IgnoreClick = aDisable;
	}

	public static void SetOnPress(this UIButton aUIButton, System.Action aOnPress)
	{
		UIBtn aUIBtn = aUIButton.GetComponent<UIBtn>();
		if (aUIBtn == null){
			aUIBtn = aUIButton.gameObject.AddComponent<UIBtn>();
		}
		
		aUIBtn._OnPress = aOnPress;
	}
	
	public static void SetOnRelease(this UIButton aUIButton, System.Action aOnRelease)
	{
		UIBtn aUIBtn = aUIButton.GetComponent<UIBtn>();
		if (aUIBtn == null){
			aUIBtn = aUIButton.gameObject.AddComponent<UIBtn>();
		}
		
		aUIBtn._OnRelease = aOnRelease;
	}
	
	//連射禁止用のセッティング
	public static void SetOnClick(this UIButton aUIButton, System.Action aOnClick, bool aEnableRapidClick = false, bool aUiButtonBlocker = false)
	{
		if(aUiButtonBlocker){
			// The blocker is appended after the caller's action, so it runs after that action. It
			// then blocks all UIBtn clicks for 0.5 s, and a second click inside that window does
			// not restart the timer.
			aOnClick += () => {

				if(!UIBtn._UiButtonsBlocker)
				{
					UIBtn._UiButtonsBlocker = true;
					SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0.5f, () => {
						UIBtn._UiButtonsBlocker = false;
					});
				}
			};	

		}

		UIBtn aUIBtn = aUIButton.GetComponent<UIBtn>();
		if (aUIBtn == null){
			aUIBtn = aUIButton.gameObject.AddComponent<UIBtn>();
		}
		aUIBtn._EnableRapidClick = aEnableRapidClick;
		// Assignment replaces any earlier click callback instead of adding to it.
		aUIBtn._OnClick = aOnClick;
	}
	
	public static void SetOnLongClick(this UIButton aUIButton, System.Action aOnLongClick)
	{
		UIBtn aUIBtn = aUIButton.GetComponent<UIBtn>();
		if (aUIBtn == null){
			aUIBtn = aUIButton.gameObject.AddComponent<UIBtn>();
		}
		
		aUIBtn._OnLongClick = aOnLongClick;
	}
}
