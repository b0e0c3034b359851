/*
 * Owns camera-only overlay effects reached through the static instance set in Awake: a low-HP
 * flash anchored to the UI camera so it stretches to the screen, and a boss-clear effect that can
 * hide itself after a delay. Both start hidden.
 */
using UnityEngine;

/// <summary>
/// カメラ専属エフェクト管理
/// </summary>
public class CameraFx : LordaVik {
	
	public static CameraFx instance;
	
	[SerializeField]
	GameObject _HpPinch = null;
	[SerializeField]
	GameObject _BossClear = null;
	
	private void Awake()
	{
		instance = this;
		
		_HpPinch.SetActive(false);
		_BossClear.SetActive(false);
		
		// UIをカメラサイズに合わせて変形する
		UISprite s = _HpPinch.GetComponent<UISprite>();
		// Zero offsets on every side make the sprite fill the UI camera's view; UiManager's
		// instance is read during this Awake.
		s.SetAnchor(SingletonExecInEdit<UiManager>.instance._UiCamera.gameObject, 0, 0, 0, 0);
		s.ResetAnchors();
		s.UpdateAnchors();
	}
	
	/// <summary>
	/// プレイヤーHP残量が低い時に点滅するエフェクト
	/// </summary>
	public void StartFx_HpPinch()
	{
		if (_HpPinch && _HpPinch.activeSelf == false) {
			_HpPinch.SetActive(true);
		}
	}
	
	public void StopFx_HpPinch()
	{
		if (_HpPinch && _HpPinch.activeSelf == true) {
			_HpPinch.SetActive(false);
		}
	}
	
	/// <summary>
	/// BOSSを倒した時のクリアエフェクト
	/// </summary>
	/// <param name="time">
	/// A <see cref="System.Single"/>
	/// </param>
	public void StartFx_BossClear(float time = 0)
	{
		// A second call while visible does nothing and schedules no further hide; with time 0
		// nothing here hides it again.
		if (_BossClear.activeSelf) return;
		_BossClear.SetActive(true);
		
		if (time > 0.0f) {
			this.WaitThenCallbackRoutine(time, () => {
				_BossClear.SetActive( false);
			});
		}
	}
}
