using UnityEngine;

/// <summary>
/// Singleton that caches the UI root's lossy scale so callers can still read a value while no
/// instance exists.
/// </summary>
public class UIRootScale : SingletonMonoBehaviour<UIRootScale> {

	public UIRoot _UIRoot;

	// Cache the scale of the current root.
	static public Vector3 scalechace = Vector3.zero;
	
	/// <summary>
	/// Retrieve the lossy scale of the root.
	/// </summary>
	static public Vector3 scale
	{
		// Refreshes the cache whenever an instance exists; otherwise it returns the last value,
		// which is zero before any Start.
		get
		{
			if(instance!=null)
			{
				scalechace = instance.transform.lossyScale;
			}
			
			return scalechace;
		}
	}
	
	
	/// <summary>
	/// Reference to the UIRoot.
	/// </summary>
	static public UIRoot root
	{
		// Unlike scale this has no instance check and throws when no instance exists.
		get
		{
			if (instance._UIRoot == null)
			{
				instance._UIRoot = instance.GetComponent<UIRoot>();
			}
			return instance._UIRoot;
		}
	}

	#region UIScale起動時の処理
	public void Start ()
	{
		scalechace = transform.lossyScale;
	}
	#endregion
	
}
