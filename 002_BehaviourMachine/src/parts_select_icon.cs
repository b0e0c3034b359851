/*
 * Selection marker that attaches to a UI part. Both setters play a sound and record the original
 * parent once. They make sure a UIWidget exists at four above the target's top panel depth,
 * reparent the marker at the reset transform and show it. SetSelect attaches to the target's
 * parent, while SetSkillIconSelect attaches to the target itself. Dispose restores the first
 * recorded parent and hides the marker.
 */
using UnityEngine;

public class parts_select_icon : UIParts2 {
	public Transform _TraParentOri;
	public Transform _TraTarget;
	UIWidget _UIWidget;

	public void SetSelect( UIParts2 aUIParts2 ) {

		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);

		if( ! _TraParentOri ) _TraParentOri = transform.parent;
		enabled = true;

		if( ! _UIWidget )  _UIWidget = GetComponent<UIWidget>();
		if( ! _UIWidget )  _UIWidget = gameObject.AddComponent<UIWidget>();

		_UIWidget.depth = aUIParts2._UIWidgetMaxDepth.panel.depth + 4;
		_TraTarget = aUIParts2.transform.parent;
		transform.parent = _TraTarget;
		transform.ResetTransform();
		gameObject.SetActive( true );
		_UIWidget.enabled = true;
	}

	public void SetSkillIconSelect( UIParts2 aUIParts2 ){
		
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);
		
		if( ! _TraParentOri ) _TraParentOri = transform.parent;
		enabled = true;
		
		if( ! _UIWidget )  _UIWidget = GetComponent<UIWidget>();
		if( ! _UIWidget )  _UIWidget = gameObject.AddComponent<UIWidget>();
		
		_UIWidget.depth = aUIParts2._UIWidgetMaxDepth.panel.depth + 4;
		_TraTarget = aUIParts2.transform;
		transform.parent = _TraTarget;
		transform.ResetTransform();
		gameObject.SetActive( true );
		_UIWidget.enabled = true;
	}
	
	public void Dispose() {
		if( _TraParentOri != null ) transform.parent = _TraParentOri;
		gameObject.SetActive( false );
	}
}
