/*
 * Calls UIGrid.Reposition once on the next Update after repositionNow is set, also in the editor,
 * then clears the flag.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(UIGrid))]
public class GridReposition : MonoBehaviour 
{
	public bool repositionNow = false;
	UIGrid _UIGrid;
	void Awake ()
	{
		_UIGrid = GetComponent<UIGrid> ();
	}

	void Start () 
	{

	}

	void Update () 
	{
		if( repositionNow )
		{
			_UIGrid.Reposition();
			repositionNow = false;
		}
	}
}
