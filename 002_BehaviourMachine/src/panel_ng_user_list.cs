/*
 * Shows the NG user list in a UIWrapContent-driven scroll view that uses a pool of at most
 * cellCount cell objects. Synchronize reloads the users, resizes the pool, sets the wrap index
 * range and places the view. OnInitializeItem then maps each recycled cell to a user. Update
 * reruns Synchronize whenever dirty is set, and toggles the arrow sprites when content extends
 * past the clip region.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ngユーザーのリストを表示するパネル
/// </summary>
public class panel_ng_user_list : MonoBehaviour
{
    public GameObject elementPrefab;
    public UIWrapContent wrapContent;
    public UIScrollView scrollView;
    public UISprite spr_arrow_up;
    public UISprite spr_arrow_down;
    public UILabel nonelbl;
    private List<NgUser.userinfo> users;
    /// <summary>
    /// Upper bound on pooled cells. The pool holds min(cellCount, user count) children.
    /// </summary>
    public int cellCount = 10;
    [System.NonSerialized]
    public bool dirty = true;
    private List<Transform> removee = new List<Transform>();

    public static panel_ng_user_list Instance = null;

    private void Awake()
    {
        // Registered in Awake, before Start runs Synchronize, so cells initialized during the
        // first sort already use this callback.
        this.wrapContent.onInitializeItem = new UIWrapContent.OnInitializeItem(this.OnInitializeItem);
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    void Start()
    {
        this.Synchronize();
    }

    private void Synchronize()
    {
        this.users = NgUser.GetNgUsers();
        int neededCells = Mathf.Min(this.cellCount, this.users.Count);
        // Adds cells until the child count reaches the needed number. For example, with 2 children
        // and 5 users, 3 cells are created.
        for (int index = this.transform.childCount; index < neededCells; ++index)
        {
            GameObject cell = (GameObject)GameObject.Instantiate((UnityEngine.Object)this.elementPrefab);
            cell.transform.SetParent(this.transform, false);
        }
        this.removee.Clear();
        // Children to remove are collected first, taken from the last index down, so the loop
        // bound does not shift while iterating.
        for (int index = this.transform.childCount; index > neededCells; --index)
            this.removee.Add(this.transform.GetChild(index - 1));
        for (int index = 0; index < this.removee.Count; ++index)
        {
            // Detaching the cell drops it from childCount right away, because Destroy takes effect
            // only later in the frame.
            this.removee[index].parent = (Transform)null;
            UnityEngine.Object.Destroy((UnityEngine.Object)this.removee[index].gameObject);
        }
        this.removee.Clear();
        // The index range runs downwards from 0. With 5 users it is -4..0. With 0 or 1 user it is
        // -1..0.
        this.wrapContent.minIndex = -Mathf.Max(1, this.users.Count - 1);
        this.wrapContent.maxIndex = 0;
        if (this.users.Count == 0)
        {
            this.scrollView.ResetPosition();
            this.wrapContent.SortBasedOnScrollMovement();
        }
        else if (this.users.Count < this.cellCount)
        {
            this.scrollView.transform.localPosition = new Vector3(0.0f, 3.5f, 0.0f);
            this.wrapContent.SortBasedOnScrollMovement();
        }
        else
        {
            this.wrapContent.SortBasedOnScrollMovement();
            // With a full pool, the view springs one unit down from its current position with
            // strength 8.
            SpringPanel.Begin(this.scrollView.gameObject, this.scrollView.transform.localPosition - Vector3.up, 8f);
        }
        if (this.users.Count == 0)
            this.nonelbl.gameObject.SetActive(true);
        else
            this.nonelbl.gameObject.SetActive(false);
    }

    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Negates the wrap index. For example, -3 becomes 3. A positive index such as 2 becomes
        // -2, which then wraps to Count-2, so with 5 users it gives 3. Any index still out of
        // range leaves the cell unchanged.
        realIndex *= -1;
        if (realIndex < 0)
            realIndex = this.users.Count + realIndex;
        if (0 <= realIndex && realIndex < this.users.Count)
        {
            NgUser.userinfo user = this.users[realIndex];
            var container = go.GetComponent<Container_NGUser_Card>();
            container.SetData(user.userid, user.username);
        }
    }

    private void Update()
    {
        if (this.dirty)
        {
            this.Synchronize();
            this.dirty = false;
        }
        Vector4 finalClipRegion = this.scrollView.panel.finalClipRegion;
        Bounds bounds = this.scrollView.bounds;
        // finalClipRegion holds the clip centre in y and the height in w. A height of 0 falls back
        // to Screen.height. For example, with centre 0 and height 400, the up arrow shows once the
        // content top exceeds 200.
        float halfExtent = finalClipRegion.w == 0.0 ? Screen.height : finalClipRegion.w * 0.5f;
        if ((bool)((UnityEngine.Object)this.spr_arrow_up))
            this.spr_arrow_up.enabled = bounds.max.y > finalClipRegion.y + (double)halfExtent;
        // An unassigned down arrow ends Update here, so this check stays last.
        if (!(bool)((UnityEngine.Object)this.spr_arrow_down))
            return;
        this.spr_arrow_down.enabled = bounds.min.y < finalClipRegion.y - (double)halfExtent;
    }
}
