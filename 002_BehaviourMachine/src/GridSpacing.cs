/*
 * At start, adds a sibling "_dummy" widget the size of the enclosing panel. It carries a box
 * collider and a drag-scroll view, so drags over empty panel space still reach the scroll view.
 */
using UnityEngine;

public class GridSpacing : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GameObject _dummy = new GameObject("_dummy");
		_dummy.AddComponent<BoxCollider> ();
		_dummy.AddComponent<UIDragScrollView> ();
		UIWidget widget = _dummy.AddComponent<UIWidget> ();
		widget.pivot = UIWidget.Pivot.TopLeft;
		widget.autoResizeBoxCollider = true;

		// The parent is set first so that GetComponentInParent can find the panel above this
		// object.
		_dummy.transform.parent = this.gameObject.transform.parent;

		UIPanel panel = _dummy.GetComponentInParent<UIPanel> ();
		UIScrollView scrollView = panel.GetComponent<UIScrollView> ();

		widget.SetDimensions(((int)(panel.width)), ((int)(panel.height)));

		// NGUI orders local corners bottom-left, top-left, top-right, bottom-right. Index 1 is
		// therefore the top-left corner, which matches the TopLeft pivot.
		_dummy.transform.localPosition = panel.localCorners[1];
		_dummy.transform.localScale = new Vector3 (1, 1, 1);
	}
}
