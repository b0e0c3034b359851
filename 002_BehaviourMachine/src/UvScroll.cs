/*
 * Scrolls a material's texture by writing an accumulated offset to _PropertyName every frame. The
 * offset grows by _Speed each frame rather than each second, so the scroll speed depends on frame
 * rate.
 */
using UnityEngine;

//UVを一定速度で流すスクリプトです。
//スクロールを行いたいオブジェクトにアタッチしてください。 
public class UvScroll : MonoBehaviour
{
    //1フレームあたりのスクロール量を設定します。
    //speedに任意の値収めて、Inspectorから設定すると簡単
    public Vector2 _Speed;
    //スクロールさせたいテクスチャのプロパティ名
    public string _PropertyName;

    private Renderer _renderer;
    private Material _material;
    private Vector2 _CurValue;

    void Start()
    {
        _renderer = GetComponent<Renderer>();
        if (_renderer != null && _renderer.material != null)
        {
            _material = _renderer.material;
        }
    }

    void Update()
    {
        if (_material == null)
        {
            return;
        }
        _material.SetTextureOffset(_PropertyName, _CurValue);
        // The offset is written before it is advanced, so the first frame shows offset zero.
        // Example: _Speed of (0.01, 0) moves one full texture width every 100 frames.
        _CurValue += _Speed;
    }
}
