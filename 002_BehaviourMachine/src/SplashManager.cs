/*
 * Calls the static CloseSplash when the component awakes; it can also be called directly.
 */
using UnityEngine;

public class SplashManager : MonoBehaviour {
    void Awake()
    {
        CloseSplash();
    }

    public static void CloseSplash()
    {
    }
}
