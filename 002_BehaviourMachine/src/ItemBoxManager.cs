/*
 * Hands out pooled item boxes parented under this object. Each box returns itself to the pool when
 * its end event fires on disable, and the caller sets it up through ItemBoxFx.Show.
 */
using UnityEngine;

/// <summary>
/// ドロップアイテム箱を管理するマネージャー。
/// </summary>
public class ItemBoxManager : SingletonAutoInstance<ItemBoxManager>
{
	public GameObject _ItemBox;
	public GameObjectPool _Pool;

    void Start()
    {
    }

    //ドロップアイテム箱をドロップ
    public ItemBoxFx DropItem(Vector3 position)
    {
		var obj = _Pool.GetInstance(position);
		obj.transform.parent = transform;
		var itemBox = obj.GetComponent<ItemBoxFx>();
		itemBox._endAction += ()=>{
			_Pool.ReleaseInstance(obj, true);
		};

		return itemBox;
    }
}
