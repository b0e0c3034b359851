/*
 * Each entry's isActive flag is applied to its GameObject at Awake and again whenever inspector
 * values change through OnValidate, so ticking a box in the editor shows or hides the object at
 * once.
 */
using UnityEngine;
using System.Collections.Generic;


public class DebObjManager : MonoBehaviour
{
	// ------------------------------------------------
	// Inner class
	[System.Serializable]
	public class DebObj
	{
		public GameObject obj;
		public bool isActive = true;
	}

    void OnValidate()
    {
		ChangeActive ();
    }

    void Awake()
    {
		ChangeActive ();
    }

	private void ChangeActive()
	{
		foreach (DebObj o in _debObjs)
		{
			// Null entries and entries with no object are skipped rather than throwing.
			if (o != null && o.obj != null)
			{
				o.obj.SetActive(o.isActive);
			}
		}
	}
	// ------------------------------------------------
	// debug用

	public List<DebObj> _debObjs = new List<DebObj>();
}
