/*
 * A communication indicator that stays hidden for the first _ShowTime seconds it is enabled, then
 * shows its text and two sprites. Enabling or disabling resets the timer and hides those parts, so
 * short requests never show it. Time does not accumulate while the init scene flag is set.
 */
using UnityEngine;


/**
	parts_network_access
*/

public class parts_network_access
	: UIParts2 {

	/** override enable */
	protected override void OnEnableRun () {

		base.OnEnableRun();

		_UILabelDic["lbl_CommunicatinNow"].gameObject.SetActive( false );
		_UISpriteDic[ "spr_Time" ].gameObject.SetActive( false );
		_UISpriteDic[ "spr_Grd" ].gameObject.SetActive( false );

		_CurTime = 0;
	}
	protected override void OnDisableRun () {

		base.OnDisableRun();

		_UILabelDic["lbl_CommunicatinNow"].gameObject.SetActive( false );
		_UISpriteDic[ "spr_Time" ].gameObject.SetActive( false );
		_UISpriteDic[ "spr_Grd" ].gameObject.SetActive( false );

		_CurTime = 0;
	}

	public float _CurTime;
	public float _ShowTime = 1.0f;

	/** override update */
	protected override void UpdateRun () {

		base.UpdateRun();

		// シーン遷移中は処理をとばす
		if ( SceneManager._isInitScene ) {
			return;
		}

		_CurTime += Time.deltaTime;
		// For example, with _ShowTime at 1.0, the parts appear on the first frame where the
		// accumulated time passes one second, and they stay visible until the object is disabled.
		if ( _CurTime > _ShowTime ) {	// ロード時間が表示時間より長い場合

			if ( _UILabelDic["lbl_CommunicatinNow"].gameObject.activeSelf == false ) {
				_UILabelDic["lbl_CommunicatinNow"].gameObject.SetActive( true );

				_UISpriteDic[ "spr_Time" ].gameObject.SetActive( true );
				_UISpriteDic[ "spr_Grd" ].gameObject.SetActive( true );
			}
		}
	}
}
