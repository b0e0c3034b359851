/*
 * Each frame, shows the arrow sprite only while the target scroll view's content bounds reach past
 * the panel's clip edge on the side the arrow points to.
 */
using UnityEngine;

public class ScrollArrow : MonoBehaviour {
    enum ArrowType { UP, DOWN, LEFT, RIGHT }

    [SerializeField]
    private UIScrollView targetScrollView;

    [SerializeField]
    private ArrowType arrowType;

    /// <summary>
    /// Update overwrites clip and hx every frame, so values set in the inspector are replaced at
    /// runtime.
    /// </summary>
    [SerializeField]
    private Vector4 clip;
    [SerializeField]
    private float hx;

    private UISprite arrowSprite;

    void Start()
    {
        arrowSprite = GetComponent<UISprite>();
    }
    
    void Update()
    {
        clip = targetScrollView.panel.finalClipRegion;
        Bounds bounds = targetScrollView.bounds;

        // For example, a clip centred at y=0 with height 400 gives hy=200, and the UP arrow then
        // shows while bounds.max.y exceeds 200. A zero clip size falls back to the full screen
        // dimension.
        float hy = clip.w == 0 ? Screen.height : clip.w * 0.5f;
        hx = clip.z == 0 ? Screen.width : clip.z * 0.5f;

        if (arrowType == ArrowType.UP)
        {
            arrowSprite.enabled = (bounds.max.y > (clip.y + hy));
        }
        else if (arrowType == ArrowType.DOWN)
        {
            arrowSprite.enabled = (bounds.min.y < (clip.y - hy));
        }
        else if (arrowType == ArrowType.LEFT)
        {
            arrowSprite.enabled = (bounds.min.x < (clip.x - hx));
        }
        else if (arrowType == ArrowType.RIGHT)
        {
            arrowSprite.enabled = (bounds.max.x > (clip.x + hx));
        }
    }
}
