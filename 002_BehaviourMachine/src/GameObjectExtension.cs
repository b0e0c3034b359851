using System.Collections.Generic;
#if DEBUG && DEBUG_LOG_ATTACH_GO_NAME
using System.Linq;
#endif
using UnityEngine;

public static class GameObjectExtension
{
    public static void SetLayerRecursively(this GameObject aGo, int aNewLayer)
    {
        if (null == aGo)
        {
            return;
        }
        aGo.layer = aNewLayer;       

        foreach (Transform child in aGo.transform)
        {
            if (null == child)
            {
                continue;
            }
            child.gameObject.SetLayerRecursively(aNewLayer);
        }
    }

    public static void Log(this GameObject aGo, params object[] aObjArr)
    {
        aGo.LogInternal(DebFuncLogType.log, aObjArr);
    }

    public static void LogWarning(this GameObject aGo, params object[] aObjArr)
    {
        aGo.LogInternal(DebFuncLogType.warning, aObjArr);
    }
    
    public static void LogError(this GameObject aGo, params object[] aObjArr)
    {
        aGo.LogInternal(DebFuncLogType.error, aObjArr);
    }

    private static void LogInternal(this GameObject aGo, DebFuncLogType aLogType, params object[] aObjArr)
    {
        List<object> _strList = new List<object>();
        _strList.Add(aGo.name);
        for (int _i = 0; _i < aObjArr.Length; _i++)
        {
            _strList.Add(aObjArr[_i]);
        }

        switch (aLogType)
        {
            case DebFuncLogType.log:
                DebFunc.Log(_strList.ToArray());
                break;
            case DebFuncLogType.warning:
                DebFunc.LogWarning(_strList.ToArray());
                break;
            case DebFuncLogType.error:
                DebFunc.LogError(_strList.ToArray());
                break;
        }
    }

    public static string GetFullPath(this GameObject aGo)
    {
        string _tmp = string.Empty;
        Transform _tf = aGo.transform;

        while (true)
        {
            _tmp = _tf.name + _tmp;
            if (_tf.parent == null)
            {
                break;
            }
            _tf = _tf.parent;
            _tmp = "/" + _tmp;
        }

        return _tmp;
    }
    
    public static void ResetTransform(this GameObject obj, GameObject parent = null, bool keepTransform = false)
    {
        Transform objTransform = obj.transform;

        if (parent != null)
        {
            if (keepTransform)
            {
                Vector3 tempLocalPos  = objTransform.localPosition;
                Quaternion tempLocalRot = objTransform.localRotation;
                Vector3 tempLocalScale = objTransform.localScale;
                objTransform.parent = parent.transform;
                objTransform.localPosition = tempLocalPos;
                objTransform.localRotation = tempLocalRot;
                objTransform.localScale = tempLocalScale;
            }
            else
            {
                objTransform.parent = parent.transform;
            }
        }

        if (!keepTransform)
        {
            objTransform.localPosition = Vector3.zero;
            objTransform.localRotation = Quaternion.identity;
            objTransform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// オブジェクトの表示非表示を切り替えます
    /// Activeを切り替えるわけではないので、再度表示するタイミングでのInstantiate処理の消費を抑える
    /// </summary>
    public static void SetVisible(this GameObject go, bool visible)
    {
        if (visible && go.transform.localPosition.x < -10000f)
        {
            go.transform.localPosition = new Vector3(go.transform.localPosition.x + 12000f, go.transform.localPosition.y, go.transform.localPosition.z);
        }
        else if (!visible && go.transform.localPosition.x > -10000f)
        {
            go.transform.localPosition = new Vector3(go.transform.localPosition.x - 12000f, go.transform.localPosition.y, go.transform.localPosition.z);
        }
    }

    /// <summary>
    /// The object's own active flag (activeSelf).
    /// </summary>
    public static bool GetActive(this GameObject go)
    {
        return go.activeSelf;
    }

    /// <summary>
    /// 各Childrenオブジェクトに、SetActive処理を行う
    /// </summary>
    public static void SetActiveChildren(this GameObject go, bool active)
    {
        for (int _childCount = 0; _childCount < go.transform.childCount; _childCount ++)
        {
            go.transform.GetChild(_childCount).gameObject.SetActive(active);
        }
    }

    public static T GetComponentFromParent<T>(this GameObject obj)
    where T : Component
    {
        return obj.transform.GetComponentFromParent<T>();
    }

    public static T FindObjectOfInterface<T>(this GameObject obj)
        where T : class
    {
        Component[] _components = obj.GetComponents<Component>();

        foreach (Component comp in _components)
        {
            T _classObject = comp as T;
            if (_classObject != null)
            {
                return _classObject;
            }
        }

        return null;
    }

    public static void RemoveComponent<T>(this GameObject self) 
    where T : Component
    {
        Object.Destroy(self.GetComponent<T>());
    }
}
