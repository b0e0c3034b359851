/*
 * Adds its GameObject to the InputManager's blocker list on enable and removes it on disable, so
 * the list mirrors which blockers are currently active.
 */
using UnityEngine;

public class Blocker : MonoBehaviour
{
    void OnEnable()
    {
        SingletonMonoBehaviour<InputManager>.instance._GoBlockerList.Add( gameObject ); 
    }
    void OnDisable()
    {
        SingletonMonoBehaviour<InputManager>.instance._GoBlockerList.Remove( gameObject ); 
    }
}
