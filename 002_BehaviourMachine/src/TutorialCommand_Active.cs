/*
 * Tutorial command that switches a GameObject on or off once in OnInit and finishes at once. The
 * target comes from the inspector or, with useInstanceDictionary set, from TutorialSceneManager's
 * instance dictionary by instanceKey. Objects carrying a UIInstantiater go through its Activate
 * method instead of SetActive.
 */
using UnityEngine;
using System;

[System.Serializable]

/// <summary>
/// GameObjectのOn,Offを切り替えるためのコンポーネント
/// </summary>
public class TutorialCommand_Active : TutorialCommandCompornent
{
    public GameObject target = null;
    public bool value = false;

    // Dictionary利用可能か
    public bool useInstanceDictionary = false;
    // Dictionaryのキー
    public string instanceKey;

    public override bool OnInit()
    {
        if( useInstanceDictionary) {
            target = SingletonMonoBehaviour<TutorialSceneManager>.instance.GetInstanceDictionary<GameObject>(instanceKey);
        }

        if (target != null)
        {
            UIInstantiater script = target.GetComponent<UIInstantiater>();
            if (script != null)
            {
                script.Activate( value );
            }
            else
            {
                target.SetActive( value );
            }
        }

        return true;
    }
}
