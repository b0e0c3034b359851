/*
 * Fades a UIPanel in and out with LeanTween and tracks a four-state sequence, so a repeat Open or
 * Close call is ignored while the panel is already heading that way. Open activates the object and
 * fades alpha from 0 to 1 after a short delay. Close fades from 1 to 0 and deactivates the object
 * when the fade ends.
 */
using UnityEngine;

/// <summary>
/// ふんわり現れて、消える
/// </summary>
public class DrawerFade : MonoBehaviour 
{
	UIPanel	_UIPanel;

	enum Seq
	{
		open,
		opening,
		close,
		closing
	};

	Seq			_Seq = Seq.close;

	void Awake ()
	{
		_UIPanel = GetComponent<UIPanel> ();
	}

	public void Open()
	{
		if( _Seq == Seq.opening || _Seq == Seq.open )
			return;

		// This cancels a running close fade, so its completion cannot deactivate the object after
		// it reopens.
		LeanTween.cancel( gameObject );
		gameObject.SetActive( true );
		_Seq = Seq.opening;

		_UIPanel.alpha = 0;
		LeanTween.value( gameObject, ( float val ) =>
		                {
							_UIPanel.alpha = val;
						}, 0, 1, 0.15f ).setDelay( 0.08f ).setOnComplete( ()=>
						{
							_Seq = Seq.open;
						} );

		gameObject.transform.localScale = Vector3.one;

	}

	/// <summary>
	/// While closing or closed, further calls are ignored. A Close while opening stops the open tween.
	/// </summary>
	public void Close()
	{
		if( _Seq == Seq.closing || _Seq == Seq.close )
			return;

		LeanTween.cancel( gameObject );
		_Seq = Seq.closing;
		LeanTween.value( gameObject, ( float val ) =>
		                {
							_UIPanel.alpha = val;
						}, 1, 0, 0.15f ).setOnComplete( ()=>
						{
							_Seq = Seq.close;
							gameObject.SetActive( false );
						} );
	}
}
