/*
 * Base for scene singletons derived from LordaVik: Awake registers the first component in the
 * static _instance and removes later duplicates, OnDestroy frees the slot, and instance searches
 * the scene on demand when the slot is empty. ResourceManager and SingletonAutoInstance build on
 * it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
/// <summary>
/// Singleton MonoBehaviour Class
///
/// ・instanceを取得すればシーンにひとつしか存在しないMonoBehaviourを取得できます。
/// ・存在しない場合は、そのMonoBehaviourを探して、見つかればそれをセットします。
///
/// [継承先のサンプル]
/// public class GameController : SingletonMonoBehaviour<GameController> {
///     // 以下略
/// }
/// </summary>
/// <typeparam name="T">継承先のクラス名</typeparam>
public class SingletonMonoBehaviour<T> : LordaVik where T : MonoBehaviour
{
    protected static T _instance;
    public static bool hasInstance
    {
        get
        {
            return _instance != null;
        }
    }
    public static T instance
    {
        get
        {
            // !_instance uses Unity's null check, so a destroyed component counts as missing. The
            // search covers only root objects of the active scene and their children, inactive
            // ones included; objects in other loaded scenes are not found, and then the getter
            // logs an error and returns null.
            if (!_instance)
            {
                foreach (var go in UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects())
                {
                    _instance = go.transform.GetComponentInChildren<T>(true);
                    if (_instance) break;
                }
            }
            if (!_instance)
            {
                Debug.LogError(typeof(T) + " is nothing");
            }
            return _instance;
        }
    }

    [HideInInspector]
    public bool _DestroyImmediate;
    protected bool _Destroyed;

    /// <summary>
    /// True when this is the registered instance; the DontDestroy variants override it to remove a
    /// duplicate.
    /// </summary>
    protected virtual bool CheckInstance()
    {
        return this == instance;
    }

    protected virtual void Awake()
    {
        if (_instance == null)
        {
            _instance = (T)(object)this;
        }
        else
        {
            if (_instance != this)
            {
                // Destroy is not allowed outside Play mode, so the editor path uses
                // DestroyImmediate.
                if (Application.isPlaying)
                {
                    Destroy(this);
                }
                else
                {
                    DestroyImmediate(this);
                }
            }
        }
    }

    protected virtual void OnDestroy()
    {

        if (_instance == this)
        {
            _instance = null;
        }
    }
}
