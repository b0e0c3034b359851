/**
 * @file CommonFunc.cs
 * @brief よく使うUnity/MonoBehavior系の汎用的なメソッドを定義するクラス
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// よく使うUnity/MonoBehavior系の汎用的なメソッドを定義するクラス
/// </summary>
public class CommonFunc : MonoBehaviour {

    /// <summary>
    /// 子オブジェクトを全て破棄する
    /// </summary>
    /// <param name="parentObject">対象オブジェクト</param>
    public static void AllChildDestroy(GameObject parentObject) {
        // Enumerates direct children only. Destroy is deferred until the end of the frame, so the
        // children stay under the parent during the loop and the enumeration is not disturbed.
        foreach (Transform childTransform in parentObject.transform) {
            UnityEngine.Object.Destroy(childTransform.gameObject);
        }
    }

    /// <summary>
    /// 直下の子オブジェクトから指定したコンポーネントを全て返す
    /// </summary>
    /// <typeparam name="T">コンポーネントの指定</typeparam>
    /// <param name="parentObject">対象オブジェクト</param>
    /// <returns>検出したコンポーネントのリスト</returns>
    public static List<T> GetAllChild<T>(GameObject parentObject) where T : UnityEngine.Component {
        // Looks only at direct children, never the parent itself or grandchildren. Each child
        // contributes at most its first T, and a parent with no children gives an empty list.
        List<T> tList = new List<T>();
        foreach (Transform childTransform in parentObject.transform) {
            T t = childTransform.gameObject.GetComponent<T>();

            if(t != null) {
                tList.Add(t);
            }
        }
        return tList;
    }

    /// <summary>
    /// Aの直下の子オブジェクトのうち、
    ///  B,Cに存在するコンポーネントをもつオブジェクトのデータを返却する
    /// </summary>
    /// <typeparam name="T">B</typeparam>
    /// <typeparam name="R">返却対象であるC</typeparam>
    /// <param name="parentObject">対象オブジェクト</param>
    /// <returns>検出したCのリスト</returns>
    public static List<R> GetAllChild<T, R>(GameObject parentObject) where R : UnityEngine.Component {
        // T has no constraint, so it may be an interface. A child is kept only when it has both a
        // T and an R; for example, a child with T but no R is skipped. The element returned is the
        // R.
        List<R> retList = new List<R>();
        foreach (Transform childTransform in parentObject.transform) {
            T tInstance = childTransform.gameObject.GetComponent<T>();
            if (tInstance != null) {
                R rInstance = childTransform.gameObject.GetComponent<R>();

                if (rInstance != null) {
                    retList.Add(rInstance);
                }
            }
        }

        return retList;
    }

    /// <summary>
    /// Aの直下の子オブジェクトのうち、指定したコンポーネントをもち、activeSelfが指定値と一致するもののリストを返す
    /// </summary>
    /// <typeparam name="T">B</typeparam>
    public static List<T> GetActivityChild<T>(GameObject parentObject, bool activity)
        where T : Component {
        // Filters GetAllChild<T>'s result by each child's own activeSelf flag, which ignores
        // whether its parents are active. With activity false, it returns the children that are
        // switched off themselves.
        var retList = new List<T>();

        foreach (var childdrenObject in GetAllChild<T>(parentObject)) {
            var childGameObject = childdrenObject.gameObject.GetComponent<T>();

            if (childGameObject != null && activity == childdrenObject.gameObject.activeSelf) {
                retList.Add(childGameObject);
            }
        }
        return retList;
    }
}
