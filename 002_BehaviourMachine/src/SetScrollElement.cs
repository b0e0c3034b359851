/*
 * Registers with the sibling Instantiater so that each instantiation hands this prefab to the
 * ScrollController under the parent.
 */
using UnityEngine;

public class SetScrollElement : MonoBehaviour
{
    public GameObject _ScrollElement;

    void Awake()
    {
        GetComponent<Instantiater>()._OnInstantiate = OnInst;
    }

    void OnInst()
    {
        transform.parent.GetComponentInChildren<ScrollController>()._ScrollElement = _ScrollElement;
    }
}
