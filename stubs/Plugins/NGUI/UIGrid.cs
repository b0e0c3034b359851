// Stand-in for NGUI (outside code): the grid lays its children out in cells on Reposition (at start and when repositionNow is set); only the members the project calls.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive;

    bool mReposition;

    /// <summary>Asks for a layout at the next update.</summary>
    public bool repositionNow
    {
        get { return mReposition; }
        set
        {
            if (value)
            {
                mReposition = true;
                enabled = true;
            }
        }
    }

    /// <summary>The children that take a cell, sorted as the grid sorts them.</summary>
    public List<Transform> GetChildList()
    {
        Transform t = transform;
        var list = new List<Transform>();
        for (int i = 0; i < t.childCount; i++)
        {
            Transform c = t.GetChild(i);
            if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
        }
        switch (sorting)
        {
            case Sorting.Alphabetic: StableSort(list, (a, b) => string.CompareOrdinal(a.name, b.name)); break;
            case Sorting.Horizontal: StableSort(list, (a, b) => a.localPosition.x.CompareTo(b.localPosition.x)); break;
            case Sorting.Vertical: StableSort(list, (a, b) => b.localPosition.y.CompareTo(a.localPosition.y)); break;
        }
        return list;
    }

    /// <summary>The child in cell <paramref name="index"/>, or null past the end.</summary>
    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        return index >= 0 && index < list.Count ? list[index] : null;
    }

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (mReposition) Reposition();
    }

    /// <summary>Places child i at column i % maxPerLine, row i / maxPerLine (swapped for Vertical), cellWidth right and cellHeight down per step.</summary>
    public void Reposition()
    {
        mReposition = false;
        List<Transform> list = GetChildList();
        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            float depth = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, depth)
                : new Vector3(cellWidth * y, -cellHeight * x, depth);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }

    static void StableSort(List<Transform> list, System.Comparison<Transform> cmp)
    {
        var order = new Dictionary<Transform, int>();
        for (int i = 0; i < list.Count; i++) order[list[i]] = i;
        list.Sort((a, b) => { int c = cmp(a, b); return c != 0 ? c : order[a].CompareTo(order[b]); });
    }
}
