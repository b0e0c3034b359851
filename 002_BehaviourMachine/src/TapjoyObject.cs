/*
 * Spawns the TapjoyObject prefab only while no instance has registered, then destroys the spawner;
 * TapjoyObject registers itself in Awake.
 */
using UnityEngine;

public class TapJoyInstantiater : MonoBehaviour
{
    public GameObject Prefab;

    void Awake()
    {
        if (TapjoyObject.instance == null)
        {
            Instantiate(Prefab);
        }
        Destroy(gameObject);
    }
}

public class TapjoyObject : LordaVik
{
    public static TapjoyObject instance;

    void Awake()
    {
        instance = this;
    }

}
