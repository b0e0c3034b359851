using UnityEngine;

/// <summary>
/// アニメーションツール
/// </summary>
public class AnimationTools : MonoBehaviour {

	[SerializeField]
	GameObject _DeactiveTarget;

	void OnEnable(){
		if (_DeactiveTarget == null) {
			_DeactiveTarget = this.gameObject;
		}
	}
	//================================================
	// インスペクター
	//================================================
	//--------------
	/// <summary>
	/// アニメーションの終了
	/// </summary>
	public void AnimationEnd(){
		_DeactiveTarget.SetActive( false );
	}

	public void DebugLog( string log ){
#if UNITY_EDITOR
		Debug.Log ( log );
#endif
	}
}
