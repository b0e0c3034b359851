/*
 * Keeps one instantiated background per prefab name in a dictionary, shows the current one and
 * hides the rest, and can lay an added background over it. SwitchBg empties the cache when the
 * active scene changes or the name is not cached. It then activates only the requested entry and
 * returns its BackgroundInfo with the movable area refreshed. AddBackground moves the current
 * background back to z 50 on the background2 sorting layer, and the added background then drives
 * the shared area and camera size. ClearAddObject undoes this. Each scene load calls Clear, which
 * destroys every instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundManager : SingletonExecInEdit<BackgroundManager> {
	public Dictionary<string, GameObject> backgrounds = new Dictionary<string, GameObject>();

	// memmber.
	public CameraController _CameraController;
	public GameObject _CurrentObj;
	[HideInInspector]
	public BackgroundInfo _CurrentBgInfo;
	public string _CurrentPrefName = string.Empty;
	public Vector3 _CurrentObjPosition;  // 退避用.
	public GameObject _CurrentAddObj;
	public string _CurrentSceneName = string.Empty;
	public string _CurrentAddPrefName = string.Empty;

	// ***

	protected override void AwakeEdit () {
		base.AwakeEdit ();
		name = "BackgroundManager";
		transform.SetLocalPositionZ( 10f );
	}
	// switch.
	public BackgroundInfo SwitchBg( string pref_name, int screen = 2 ){
		// camera controller.
		_CameraController = Camera.main.GetComponent<CameraController>();

		// Database済みの背景を切りかえる.
		string cur_scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

		// シーン切りかえのタイミングでDictionaryを一応クリアしておく.
		// リスタート時にも、ポーズメニュー押した時にシーンがかわったと判定して問題回避するっぽい.
		if (!_CurrentSceneName.Equals(cur_scene)
			||
			!backgrounds.ContainsKey(pref_name)
		){
			// Cached instances other than the added background are destroyed before clearing.
			foreach (var pair in backgrounds) {
				// The added background is spared, so an overlay survives the reset. It is removed
				// from the dictionary, but its object stays alive.
				if (pair.Value != null && pair.Value != _CurrentAddObj) {
					Destroy (pair.Value);
				}
			}
			backgrounds.Clear();
			// Setting this to null forces the creation below, because the old current object may
			// have just been destroyed.
			_CurrentObj = null;
		}
		_CurrentSceneName = cur_scene;

		// 現在の背景と異なる背景 変更リクエストがきたら.
		if (!_CurrentPrefName.Equals (pref_name) || _CurrentObj == null) {
			// 生成.
			CreateBackground(pref_name);
			// 現在背景切りかえ.
			_CurrentPrefName = pref_name;
			_CurrentObj = backgrounds[pref_name];
		}
		// 現在の背景以外はOFF.
		foreach( var pair in backgrounds ){
			if (pair.Value == null) {
				continue;
			}

			// Only the entry stored under _CurrentPrefName stays active. Null entries left by
			// destroyed objects are skipped.
			if (_CurrentPrefName.Equals (pair.Key)) {
				pair.Value.SetActive (true);
			} else {
				pair.Value.SetActive (false);
			}
		}

		// currentbg info.
		BackgroundInfo bgInfo = _CurrentObj.GetComponent<BackgroundInfo>();
		// The screen mode must be set before SwitchCurrentMovableArea, which reads it through
		// GetMovableArea.
		bgInfo._Screen = screen;
		bgInfo.SwitchCurrentMovableArea ();
		return _CurrentBgInfo = bgInfo;
	}

	/// <summary>
	/// 背景の生成.
	/// </summary>
	/// <param name="pref_name">Pref_name.</param>
	public void CreateBackground(string pref_name){
		// The prefab is also recreated when the stored object has been destroyed. For example,
		// "Bg01_field_1" splits into Bg01, field and 1, which gives the bundle "prefab_Bg01_field"
		// and the path "Bg/Bg01_field/Bg01_field_1". A name with no underscore throws
		// IndexOutOfRangeException on prefs[1].
		if (!backgrounds.ContainsKey(pref_name) || backgrounds[pref_name] == null) {
			// "pref_**_1/Bg**_*_1".
			string[] prefs = pref_name.Split ('_');
			string bundle_name = "prefab_" + prefs[0] + "_" + prefs[1];
			string bundle_dir = "Bg/" + prefs[0] + "_" + prefs[1] + "/";
			GameObject pref = SingletonMonoBehaviour<ResourceManager>.instance.getResource(bundle_name, bundle_dir + pref_name) as GameObject;

			if (pref == null) {
				throw new UnityException ("no background prefab. : " + pref_name);
			}
			backgrounds[pref_name] = GameObject.Instantiate(pref);
			// New instances start inactive, and the callers decide which one to show.
			backgrounds[pref_name].SetActive(false);
		}
	}

	// add scroll.
	public void AddBackground(string pref_name){
		// clear before. もう存在して無い場合は空にする.
		ClearAddObject ();

		// This reference is needed later, because ClearAddObject restores the current background's
		// data only while _CameraController is set.
		_CameraController = Camera.main.GetComponent<CameraController>();

		// pref-create.
		CreateBackground (pref_name);
		_CurrentAddPrefName = pref_name;
		GameObject add_bg_pref = backgrounds [pref_name];
		// change current.
		_CurrentAddObj = add_bg_pref;
		_CurrentAddObj.SetActive (true);

		// changeside.
		if (_CurrentObj != null) {
			// 親を奥にしておく(a3).
			_CurrentObjPosition = _CurrentObj.transform.localPosition;
			_CurrentObj.transform.SetLocalPositionZ( 50f );

			// Add-background.
			foreach ( SpriteRenderer item in _CurrentObj.GetComponentsInChildren<SpriteRenderer>() ) {
				item.sortingLayerName = "background2";
			}
		}

		// currentbg info.
		BackgroundInfo bgInfo = _CurrentAddObj.GetComponent<BackgroundInfo>();
		// The added background now supplies the static area and the camera size, overriding the
		// current background until ClearAddObject runs.
		bgInfo.SwitchCurrentMovableArea ();
		bgInfo.ResetData ();

		// reorder add object.
		ReOrderAddObject ();
	}

	// reorder.
	private void ReOrderAddObject(){
		if (_CurrentAddObj != null) {
			_CurrentAddObj.transform.SetLocalPositionZ( 0f );
		}
	}

	// clear addobject.
	public void ClearAddObject(){
		if (_CurrentAddObj != null) {
			// みえてないので見えるようOFF.
			if (_CurrentObj != _CurrentAddObj) {
				// When the added and current backgrounds are the same object, it stays visible.
				// The added object remains in the dictionary.
				_CurrentAddObj.SetActive (false);
			}

			_CurrentAddPrefName = null;
			_CurrentAddObj = null;
		}

		// new logic.
		if( _CurrentObj != null ){
			// 画面サイズ切りかえされる場合用.
			if( SceneManager._isTownScene ){
				_CurrentObj.transform.SetLocalPositionZ (10f);
			}else if( SceneManager._isBattleMapScene ){
				_CurrentObj.transform.SetLocalPositionZ( 50f );
			}else{
				_CurrentObj.transform.SetLocalPositionZ( _CurrentObjPosition.z );
			}

			// size reset.
			BackgroundInfo bgInfo = _CurrentObj.GetComponent<BackgroundInfo>();
			// The area, camera size and Default sorting layer are restored only when SwitchBg or
			// AddBackground has already found a camera controller.
			if (bgInfo != null && _CameraController != null) {
				bgInfo.ResetData();
				bgInfo.SwitchCurrentMovableArea ();

				// sortinglayer.
				// Add-background.
				foreach ( SpriteRenderer item in _CurrentObj.GetComponentsInChildren<SpriteRenderer>() ) {
					item.sortingLayerName = "Default";
				}
			}
		}
	}

	public void Clear(){
		Destroy (_CurrentObj);
		_CurrentObj = null;
		_CurrentPrefName = string.Empty;
		_CurrentBgInfo = null;

		Destroy (_CurrentAddObj);
		_CurrentAddObj = null;
		_CurrentAddPrefName = string.Empty;

		foreach (var pair in backgrounds) {
			Destroy (pair.Value);
		}
		backgrounds.Clear();
	}

	public void SetBgColor( Color color ){
		if (_CurrentBgInfo != null) {
			_CurrentBgInfo.SetBgColor( color );
		}
	}

	public Color GetBgColorFirst(){
		if (_CurrentBgInfo != null) {
			return _CurrentBgInfo.GetBgColorFirst ();
		}
		return Color.clear;
	}

	/// <summary>
	/// Unity calls this after each scene load, so no background instance outlives a scene change.
	/// </summary>
	void OnLevelWasLoaded( int level ){
		Clear ();
	}	
}
