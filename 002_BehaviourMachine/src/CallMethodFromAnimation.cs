using UnityEngine;

/// <summary>
/// Call method from animation.
/// </summary>
public class CallMethodFromAnimation : MonoBehaviour {
	public MonoBehaviour _MonoBehaviour;
	public string _StrMethodName;

	/// <summary>
	/// For use as an animation event; sends _StrMethodName to _MonoBehaviour, which must be
	/// assigned.
	/// </summary>
	void Call () {
		_MonoBehaviour.SendMessage(_StrMethodName);
	}
}
