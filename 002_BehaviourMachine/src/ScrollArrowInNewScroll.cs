/*
 * Each frame, shows or hides an up or down arrow sprite based on a NewScrollController. The first
 * dummy in _ScrollElemntDummyList governs the UP arrow and the last dummy governs the DOWN arrow.
 * The arrow is hidden when there is no dummy, when the controller has no children, or when the
 * dummy has children. It shows again once the dummy is empty.
 */
using UnityEngine;
using System.Linq;

public class ScrollArrowInNewScroll : MonoBehaviour
{
    enum ArrowType { UP, DOWN }

    [SerializeField]
    private NewScrollController targetNewScrollController;

    [SerializeField]
    private ArrowType arrowType;

    private Transform dummyObj = null;

    private UISprite arrowSprite;

    /// <summary>
    /// This holds the last visibility written, so the dummy-based branches change the sprite only
    /// when the state flips.
    /// </summary>
    bool isVisible = true;

    void Start()
    {
        arrowSprite = GetComponent<UISprite>();
    }

    void Update()
    {
        // The dummy is looked up again every frame, so changes to the controller's list take
        // effect on the next Update.
        dummyObj = SetDummyScrollObjct();

        if (dummyObj == null)
        {
            isVisible = false;
            arrowSprite.enabled = isVisible;
            return;
        }

        //スクロールビューに子供が0個だったら見えなくする
        if (targetNewScrollController.transform.childCount == 0)
        {
            isVisible = false;
            arrowSprite.enabled = isVisible;
        }
        //スクロールコントローラーの上か下のダミーに子供がいたら見えなくする
        else if (dummyObj.childCount > 0 && isVisible)
        {
            isVisible = false;
            arrowSprite.enabled = isVisible;
        }
        //スクロールコントローラーの上か下のダミーに子供が居なかったら見えるようにする
        else if (dummyObj.childCount == 0 && !isVisible)
        {
            isVisible = true;
            arrowSprite.enabled = isVisible;
        }

    }

    /// <summary>
    /// This returns null when the dummy list is empty or the chosen entry is null, and Update then
    /// hides the arrow.
    /// </summary>
    Transform SetDummyScrollObjct()
    {
        Transform ret_dummyTransform = null;

        // 上矢印
        if (arrowType == ArrowType.UP)
        {
            var dummy = targetNewScrollController._ScrollElemntDummyList.FirstOrDefault();

            if (dummy != null)
                ret_dummyTransform = dummy.transform;

        }
        // 下矢印
        else if (arrowType == ArrowType.DOWN)
        {
            var dummy = targetNewScrollController._ScrollElemntDummyList.LastOrDefault();

            if (dummy != null)
                ret_dummyTransform = dummy.transform;

        }
        return ret_dummyTransform;
    }
}
