/*
 * Copies its inspector values into the static tuning fields of UIParts2 through reflection
 * whenever Unity validates the component in the editor, so one instance retunes slide, scale and
 * easing for every UIParts2. The alpha and vertical-scale statics are not touched.
 */
using System.Reflection;
using UnityEngine;

public class UIParts2TransitionValueChanger : MonoBehaviour
{
	[SerializeField]
	private float _MoveDistance = 150f;

	[SerializeField]
	private float _MoveTime = 0.2f;

	[SerializeField]
	private LeanTweenType _LeanTweenTypeIn = LeanTweenType.easeOutSine;

	[SerializeField]
	private LeanTweenType _LeanTweenTypeOut = LeanTweenType.easeInSine;

	[SerializeField]
	private float _ScaleOut = 1.1f;

	[SerializeField]
	private float _ScaleTime = 0.2f;

	private void OnValidate()
	{
		// NonPublic matches both the protected float fields and the private easing fields, and
		// null is passed as the target because the fields are static.
		typeof(UIParts2).GetField("gMoveTime", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, this._MoveTime);
		typeof(UIParts2).GetField("gMoveDistance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, this._MoveDistance);
		typeof(UIParts2).GetField("gLeanTweenTypeIn", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, this._LeanTweenTypeIn);
		typeof(UIParts2).GetField("gLeanTweenTypeOut", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, this._LeanTweenTypeOut);
		typeof(UIParts2).GetField("gScaleOut", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, this._ScaleOut);
		typeof(UIParts2).GetField("gScaleTime", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, this._ScaleTime);
	}
}
