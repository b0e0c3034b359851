/*
 * Extends SingletonMonoBehaviour with an instance getter that does not return null: it reuses the
 * registered component, then searches with FindObjectOfType, and otherwise creates a GameObject
 * named "_" plus the type name and adds the component.
 */
using UnityEngine;

/// <summary>
/// Singleton MonoBehaviour Class
///
/// ・instanceを取得すればシーンにひとつしか存在しないMonoBehaviourを取得できます。
/// ・存在しない場合は空のGameObjectにAddComponentし、それを自動的にセットします。
///
/// [継承先のサンプル]
/// public class GameController : SingletonAutoInstance<GameController> {
///     // 以下略
/// }
/// </summary>
/// <typeparam name="T">継承先のクラス名</typeparam>
public class SingletonAutoInstance<T> : SingletonMonoBehaviour<T> where T : SingletonMonoBehaviour<T>
{
    public static T instance
    {
        get
        {
            if (SingletonMonoBehaviour<T>._instance == null)
            {
                SingletonMonoBehaviour<T>._instance = (T)FindObjectOfType(typeof(T));

                if (SingletonMonoBehaviour<T>._instance == null)
                {
                    var go = new GameObject("_" + typeof(T).ToString());
                    // AddComponent runs Awake at once, which already registers the new component
                    // before this line stores the same object.
                    SingletonMonoBehaviour<T>._instance = go.AddComponent<T>();

                    DebFunc.Log(typeof(T) + " is nothing");

                }
            }

            return SingletonMonoBehaviour<T>._instance;
        }
    }
}
