/*
 * Awake replaces the prefab reference with a new instance parented to this object at zero local
 * position and rotation and unit scale, with "(Clone)" removed from its name.
 */
using UnityEngine;

public class EffectPosition : MonoBehaviour {

    // Effectオブジェクト。Effectの発生位置に使用する
    public GameObject _GoPrefab;

	void Awake () {
        _GoPrefab = (GameObject)Instantiate(_GoPrefab);
        _GoPrefab.transform.parent = transform;
        _GoPrefab.transform.localPosition = Vector3.zero;
        _GoPrefab.transform.localEulerAngles = Vector3.zero;
        _GoPrefab.transform.localScale = Vector3.one;
        _GoPrefab.name = _GoPrefab.name.Replace("(Clone)", string.Empty);

    }
	
	void Start () {
		
	}
    void Update()
    {

    }
}
