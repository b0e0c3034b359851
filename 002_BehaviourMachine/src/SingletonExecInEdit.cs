/*
 * Keeps one registered instance of T for ExecInEdit components, working through the AwakeRun and
 * OnDestroyRun overrides instead of Awake and OnDestroy. The first component to run AwakeRun
 * claims the static slot, and later ones destroy themselves. instance falls back to
 * FindObjectOfType when the slot is empty and can still return null.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

/// <summary>
/// Singleton ExecInEditBase Class
///
/// ・instanceを取得すればシーンにひとつしか存在しないインスタンスを取得できます。
/// ・存在しない場合は、そのインスタンスを探して、あればそれをセットします。
///
/// [継承先のサンプル]
/// public class GameController : SingletonExecInEdit<GameController> {
///     // 以下略
/// }
/// </summary>
/// <typeparam name="T">継承先のクラス名</typeparam>
public class SingletonExecInEdit<T> : ExecInEdit where T : ExecInEditBase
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
            if (_instance == null) _instance = (T)FindObjectOfType(typeof(T));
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

    protected override void AwakeRun()
    {
        if (_instance == null)
        {
            // The cast goes through object because this is typed as the base; it throws
            // InvalidCastException when a subclass names a T other than itself.
            _instance = (T)(object)this;
        }
        else
        {
            if (_instance != this) Destroy(this);
        }
    }

    protected override void OnDestroyRun()
    {
        // Only the registered instance clears the slot, so destroying a duplicate leaves it in
        // place.
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
