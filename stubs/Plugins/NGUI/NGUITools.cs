// Stand-in for NGUI (outside code): the NGUITools helpers (child creation, parent search, camera corners, widget colliders); only the members the project calls.
using UnityEngine;

public static class NGUITools
{
    /// <summary>Copies the prefab under the parent, keeping its name, with a zero local position, no rotation, unit scale and the parent's layer on the new object.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go == null) return null;
        go.name = prefab.name;
        if (parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>The component on the object or the nearest one up its parents.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    /// <summary>The camera's view corners in world space half way between its clip planes: bottom-left, top-left, top-right, bottom-right.</summary>
    public static Vector3[] GetWorldCorners(Camera cam)
    {
        float depth = Mathf.Lerp(cam.nearClipPlane, cam.farClipPlane, 0.5f);
        return new Vector3[]
        {
            cam.ViewportToWorldPoint(new Vector3(0f, 0f, depth)),
            cam.ViewportToWorldPoint(new Vector3(0f, 1f, depth)),
            cam.ViewportToWorldPoint(new Vector3(1f, 1f, depth)),
            cam.ViewportToWorldPoint(new Vector3(1f, 0f, depth)),
        };
    }

    /// <summary>Fits the object's box collider to its widget's rectangle.</summary>
    public static void UpdateWidgetCollider(GameObject go)
    {
        if (go == null) return;
        BoxCollider box = go.GetComponent<BoxCollider>();
        UIWidget w = go.GetComponent<UIWidget>();
        if (box == null || w == null) return;
        Vector4 d = w.drawingDimensions;
        box.center = new Vector3((d.x + d.z) * 0.5f, (d.y + d.w) * 0.5f, box.center.z);
        box.size = new Vector3(d.z - d.x, d.w - d.y, box.size.z);
    }
}
