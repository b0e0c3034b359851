/*
 * Supplies the option screen's title and info text, and loads its background from the "ui_bg"
 * resource each time bgTex is read.
 */
using UnityEngine;

/// <summary>
/// ホーム→オプション表示
/// </summary>
public class UIOption : UIBodyManager {

    public override string title { get { return "オプション"; } }

    public override string info { get { return "オプション項目の変更が可能です"; } }

    public override Texture bgTex
    {
        get
        {
            return (Texture)SingletonMonoBehaviour<ResourceManager>.instance.getResource("ui_bg", "BG_Home", false, null);
        }
    }
}
