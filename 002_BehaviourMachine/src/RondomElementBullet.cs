/*
 * Swaps the visual child of a bullet to match an elemental type, and sets the weapon group's hit
 * effect to that element's damage type.
 */
using UnityEngine;
using System;


[Serializable]
public class ElementBulletData
{
    public GameObject prefab;
    public BattleDamageType damageType;
}
public class RondomElementBullet : MonoBehaviour {
    public ElementBulletData[] elements;
    public WeaponCollGroup weaponGroup;
    public ElementBulletData currentElement;
    protected GameObject nowInstance;

    /// <summary>
    /// 機能:属性溜まる毎に呼ばれて画像を変更している
    /// </summary>
    public void CreateBullet(ElementBulletData data)
    {
        currentElement = data;

        // Destroy is deferred to the end of the frame, so for a moment the old and new instances
        // both exist.
        if (nowInstance != null)
        {
            Destroy(nowInstance);
            nowInstance = null;
        }
        // The new instance is parented under this object and placed at its local origin.
        nowInstance = (GameObject)Instantiate(data.prefab, Vector3.zero, Quaternion.identity);
        nowInstance.transform.parent = transform;
        nowInstance.transform.localPosition = Vector3.zero;

        weaponGroup._HitEffect = data.damageType;
    }
}
