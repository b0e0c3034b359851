/*
 * Once at Start, sets the render queue of this renderer and of each direct child's renderer to
 * 3000 plus _Depth; with _Depth 5 the queue is 3005. Deeper descendants are not changed.
 */
using UnityEngine;

public class RenderFrontThanNGUI : MonoBehaviour {

	[SerializeField]
	private int _Depth;

	// Use this for initialization
	void Start () {
		GetComponent<Renderer>().material.renderQueue = 3000 + _Depth;

		var trans = transform;
		for(int i = 0; i < trans.childCount;i++){
			trans.GetChild(i).gameObject.GetComponent<Renderer>().material.renderQueue = 3000 + _Depth;
		}
	}
}
