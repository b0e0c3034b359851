/*
 * Loads a texture from Resources into this UITexture the first time its panel reports it visible,
 * and then never again. Edit-mode updates only cache the UITexture reference.
 */
using UnityEngine;

public class ImageLoader : DefaultManagedExecInEdit {

	public string _Path;
	public UITexture _UITexture;
	public bool _Load;

	public void SetLoadReq( string aPath ){
		_Path = aPath;
	}

	protected override void UpdateEdit(){
		_UITexture = GetComponent<UITexture>();
	}

	protected override void UpdateRun(){
		// While _Path is empty, Load leaves _Load false, so the check repeats each frame until
		// SetLoadReq supplies a path.
		if( !_Load && _UITexture.panel && _UITexture.panel.IsVisible(_UITexture) ){
			Load();
		}
	}

	void Load(){
		if( !string.IsNullOrEmpty( _Path ) ){
			// A missing asset or a non-Texture2D yields null here, yet _Load still becomes true.
			Texture2D t2d = Resources.Load( _Path ) as Texture2D;
			_UITexture.mainTexture = t2d;
			_Load = true;
		}
	}

    void OnDrawGizmos() {
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(this.transform.position, new Vector3 (transform.lossyScale.x * _UITexture.width, transform.lossyScale.y * _UITexture.height));
    }
}
