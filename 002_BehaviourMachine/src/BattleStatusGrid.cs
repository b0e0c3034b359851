/*
 * Collects direct children on start, sorts them by name, and spaces them at equal viewport steps
 * from the left edge, setting only each child's world x.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class BattleStatusGrid : MonoBehaviour
{
    public List<Transform> _TraList = new List<Transform>();

    private void Start()
    {
        _TraList.Clear();
        foreach (Transform trans in transform)
        {
            _TraList.Add(trans);
        }

        _TraList.Sort((a, b) => { return string.Compare(a.name, b.name); });

        Vector3 viewPos = Vector3.zero;
        Vector3 worldPos = Vector3.zero;
        // Four children give per 0.25, so viewport x 0, 0.25, 0.5, 0.75; no children give
        // infinity, but the loop then never runs.
        float per = 1.0f / _TraList.Count;
        for (int i = 0; i < _TraList.Count; i++)
        {
            viewPos.x = i * per;
            worldPos = UICamera.currentCamera.ViewportToWorldPoint(viewPos);
            _TraList[i].SetPositionX(worldPos.x);
        }
    }
}
