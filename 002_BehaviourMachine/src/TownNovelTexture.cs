/*
 * Loads an NPC texture by name into the attached UITexture: asynchronously from the ui_chara asset
 * bundle when that bundle is present, and otherwise synchronously from Resources under Town_NPC.
 */
using UnityEngine;

[RequireComponent( typeof( UITexture ) )]
public class TownNovelTexture : LordaVik{
    public UITexture _texture;
    public const string _Category = "ui_chara";

    public void SetNPCTexture(string bundlePath) {
        // Looked up lazily, so an unassigned inspector field still works; RequireComponent ensures
        // the component exists.
        if( _texture == null ) {
            _texture = GetComponent<UITexture>();			
        }

        string assetPath = "Town_NPC/" + bundlePath;

        if( ResourceManager.instance.HasBundleData( _Category ) ) {
            ResourceManager.instance.getResourceAsync<Texture2D>( _Category, bundlePath, (res) =>{
                _texture.mainTexture = res;
            }, false );
        } else if( !string.IsNullOrEmpty( assetPath ) ) {
            _texture.mainTexture = Resources.Load<Texture2D>( assetPath );
        } else {
            throw new UnityException( "it couldnt load texture from AssetBundle and Resources." );
        }
    }
}
