// --------------------------------
// Namespace
// --------------------------------
using UnityEngine;



// ============================================================
// ショップUi
// ============================================================
public class UIShop : UIBodyManager
{
    // --------------------------------
    // プロパティ
    // --------------------------------
    public override string title { get { return "ショップ"; } }
    /// <summary>
    /// Empty string, so the shop body shows no info text.
    /// </summary>
    public override string info { get { return ""; } }
    /// <summary>
    /// Looked up from ResourceManager on every read; the as cast yields null when the resource is
    /// not a Texture.
    /// </summary>
    public override Texture bgTex { get { return SingletonMonoBehaviour<ResourceManager>.instance.getResource("ui_bg","BG_Store") as Texture; } }
}
