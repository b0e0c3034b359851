/*
 * Keeps a pool of effect objects, one per prefab assigned in the inspector, which Awake creates
 * hidden under this object. Static methods then place and show an effect, or fire its Animator's
 * "go_next" trigger, picked by list index or by object name. The effect list and the Animator list
 * are filled in the same loop, so the same index refers to the same effect in both. These calls
 * rely on the singleton's Awake having already run.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapEffectController : SingletonMonoBehaviour<MapEffectController>
{
    public List<GameObject> _GoEffectList = new List<GameObject>();   // エフェクトプレハブを入れる
    // Animatorを取り出しておく
    private List<Animator> _AnimatorList = new List<Animator>();

    /// <summary>
    /// インスペクターから入れたエフェクトをインスタンス化し、
    /// 非表示のままリストに確保しておくので、
    /// 座標を指定してだせる
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // Each prefab slot is overwritten with its own instance, so an index keeps naming the same
        // effect. The Animator list gets one entry per instance, null when the instance has no
        // Animator, so the two lists stay aligned.
        for( int i = 0; i < _GoEffectList.Count; i++ ){
            // インスタンス化
            var go = Instantiate( _GoEffectList[i] ) as GameObject;
            // 子に入れ
            go.transform.parent = this.transform;
            // ローカルスケールを戻し
            go.transform.localScale = Vector3.one;
            // Animatorを取り出しておく
            _AnimatorList.Add( go.GetComponent<Animator>() );
            // とりあえず非表示
            go.SetActive(false);
            // Listの中をインスタンスに書き換える
            _GoEffectList[i] = go;
        }
    }

    //// エフェクトの再生
    public static void PlayEffect( int index, Vector3 pos = default(Vector3) )
    {
        var go = instance._GoEffectList[index];
        // The position is local to this controller, because Awake parented every instance to it.
        // With the default argument the effect appears at the controller's origin.
        go.transform.localPosition = pos;
        go.SetActive(true);
    }
    //// エフェクトの再生
    public static void PlayEffect(string aEffectGameObjectName, Vector3 pos = default(Vector3))
    {
        // Only the first instance whose name matches exactly is shown. Unity names instantiated
        // copies with a "(Clone)" suffix, so the name passed in must include it.
        foreach (GameObject go in instance._GoEffectList)
        {
            if (go.name.Equals(aEffectGameObjectName))
            {
                go.transform.localPosition = pos;
                go.SetActive(true);
                break;
            }
        }
    }

    // 次のAnimationを呼び出すトリガ
    public static void GoNextTrigger( int index )
    {
        instance._AnimatorList[index].SetTrigger("go_next");
    }
    // 次のAnimationを呼び出すトリガ
    public static void GoNextTrigger(string aEffectGameObjectName )
    {
        foreach (Animator an in instance._AnimatorList )
        {
            if (an.name.Equals(aEffectGameObjectName))
            {
                an.SetTrigger("go_next");
                break;
            }
        }
    }
}
