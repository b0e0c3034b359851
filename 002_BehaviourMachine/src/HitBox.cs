/*
 * Attack hit box that draws its gizmo in green when _isWaitHitBox is set.
 */
using UnityEngine;

public class HitBox : HitBoxBase
{
	public int _AttackNum;//攻撃フェーズ数
	public bool _isGuardAction = false;//ガードできるかどうか
	public bool _isWaitHitBox = false;//暗転しないやつ
	//攻撃中
	public bool _isWaitingAtk = true;//コンボ終了クラスにかぶると終わる

	protected override void OnDrawGizmos(){
		//暗転しない
		if( _isWaitHitBox ){
			// The color is set before the base call so that the base outline uses it.
			Gizmos.color = Color.green;
		}
		base.OnDrawGizmos ();
	}
}
