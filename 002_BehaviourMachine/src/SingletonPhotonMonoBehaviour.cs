/*
 * Gives each subclass type T a single static instance. The getter lazily searches the scene for a
 * T and logs an error if none is found. Awake registers the first instance and destroys later
 * duplicate components. OnDestroy clears the reference, so the next access searches the scene
 * again.
 */
using UnityEngine;

/// <summary>
/// Generic implementation for Singleton 
/// シーンに予め、「T」のスクリプトをアタッチしたオブジェクトが入ってないといけない
/// </summary>
public class SingletonPhotonMonoBehaviour<T> : ObderelPhotonMonoBehaviour where T : ObderelPhotonMonoBehaviour
{
    /// <summary>
    /// 自身のインスタンス
    /// </summary>
    static T gThis;

    public static bool hasInstance
    {
        get { return gThis != null; }
    }

    public static T instance
    {
        get
        {
            if (gThis == null)
            {
                // FindObjectOfType searches only active objects; if none is found, the error is
                // logged and null is returned.
                gThis = (T)FindObjectOfType(typeof(T));
                if (gThis == null)
                {
                    string tClassName = typeof(T).ToString();
                    Debug.LogError(tClassName + " is nothing");
                }
            }
            return gThis;
        }
    }

    protected override void Awake()
    {
        if (CheckInstance() == true)
            base.Awake();
    }

    /// <summary>
    /// 自身が生成されているか確認し、複複生成されていれば自身を消す
    /// </summary>
    /// <returns></returns>
    protected bool CheckInstance()
    {
        // The bool conversion on a Unity object is also false for a destroyed object, so a
        // destroyed instance gets replaced here.
        if (!(bool)gThis)
        {
            gThis = this as T;
            return true;
        }
        else if (this == gThis)
        {
            return true;
        }
        // Only the duplicate component is destroyed, not its GameObject, and its base Awake never
        // runs.
        Destroy(this);
        return false;
    }

    /// <summary>
    /// 破棄イベント
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (gThis == this)
        {
            Destroy();
        }
    }

    /// <summary>
    /// 自分自身を削除する
    /// </summary>
    static void Destroy()
    {
        gThis = null;
    }
}
