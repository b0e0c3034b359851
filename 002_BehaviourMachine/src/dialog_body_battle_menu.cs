/*
 * Battle pause menu. Retire and back-to-game are always wired. Development builds also show debug
 * buttons that force a clear, toggle smoke and hit effects, jump to the battle map, toggle the
 * hitbox camera and flip a chain display preference.
 */
using UnityEngine;
/// <summary>
/// UI.
/// </summary>
public class dialog_body_battle_menu : UIParts2
{
	/// <summary>
	/// These debug button objects are shown together by SetBtnActive, so each one must be assigned.
	/// </summary>
	public GameObject _GoBtnChain;
	public GameObject _GoBtnSmokeFx;
	public GameObject _GoBtnHitFx;
	public GameObject _GoBtnForceClear;
	public GameObject _GoBtnGoToMap;
	public GameObject _GoBtnHitBox;

	protected override void AwakeRun()
	{
		base.AwakeRun();
		if (BuildEnvironment.isDevelopBuild) {
			// どこでのメニュー呼び出しでも表示。簡易。
			SetBtnActive(true);
		}
	}

	protected override void OnEnableRun()
	{
		base.OnEnableRun();
		_UIButtonDic["btn_retire"].SetOnClick(OnClickRetire);
		_UIButtonDic["btn_back_to_game"].SetOnClick(OnClickBackToGame);
		// The debug handlers are attached only in development builds, matching AwakeRun, which
		// shows their buttons only then.
		if (BuildEnvironment.isDevelopBuild) {
			_UIButtonDic["btn_chain"].SetOnClick(OnClickChain);
			_UIButtonDic["btn_clear"].SetOnClick(()=>{
				SingletonPhotonMonoBehaviour<BattleStage>.instance.KyouseiBattleClear();
				DialogManager.Close();
			});
			_UIButtonDic["btn_smoke_fx"].SetOnClick(()=>{
				SingletonPhotonMonoBehaviour<BattleStage>.instance.SwitchSmokeFxActive();
				DialogManager.Close();
			});
			_UIButtonDic["btn_hit_fx"].SetOnClick(()=>{
				SingletonPhotonMonoBehaviour<BattleStage>.instance.SwitchHitFxActive();
				DialogManager.Close();
			});
			_UIButtonDic["btn_go_to_map"].SetOnClick(()=>{
				DialogManager.Close();
				OnClickGoToMap();
			});
			var targetObj = transform.Find("grid/btn_hitbox").GetComponent<UIButton>();
			targetObj.SetOnClick(()=>{
				// The camera is found by scene path on every tap, and its enabled flag is flipped,
				// so repeated taps alternate it on and off.
				var hitboxcam = GameObject.Find("MainCamera/HitBoxCamera").GetComponent<Camera>();
				hitboxcam.enabled = !hitboxcam.enabled;
				DialogManager.Close();
			});
		}
	}

	public void OnClickBackToGame()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(SoundManager.SE_ID.se_01_uresii1);
		DialogManager.Close();
	}

	void OnClickRetire()
	{
		DialogManager.Close();
		SingletonPhotonMonoBehaviour<BattleStage>.instance.QuestRetireButton();
	}

	/// <summary>
	/// Closes the menu and calls BattleClear(false) before loading the battle map scene.
	/// </summary>
	void OnClickGoToMap()
	{
		DialogManager.Close();
		QuestManager.Instance.BattleClear(false);
		SceneManager.LoadBattleMapScene();
	}

	public void OnClickChain()
	{
		// A missing key reads as 1. Any positive value becomes 0 and anything else becomes 1, so
		// taps go 1 → 0 → 1.
		int show_chain = PlayerPrefs.GetInt("SHOW_CHAIN", 1);
		if (show_chain > 0) {
			show_chain = 0;
		} else {
			show_chain = 1;
		}
		PlayerPrefs.SetInt("SHOW_CHAIN", show_chain);
		DialogManager.Close();
	}

	void SetBtnActive(bool active)
	{
		_GoBtnChain.SetActive(active);
		_GoBtnSmokeFx.SetActive(active);
		_GoBtnHitFx.SetActive(active);
		_GoBtnForceClear.SetActive(active);
		_GoBtnGoToMap.SetActive(active);
		_GoBtnHitBox.SetActive(active);
	}
}
