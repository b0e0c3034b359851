/*
 * Looks up drop prefabs by name and tracks the drop items on the field. Awake publishes the static
 * instance and fills a name-to-prefab dictionary from the inspector array. DropItem spawns a
 * prefab under this object. The header labels and icon effects here are the targets for the coin
 * and item-box flights, and CureDropItemFx adds itself to and removes itself from _DropItemList.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class dropitem
{
    public string name;
    public GameObject go;
}

public class DropManager : LordaVik
{
    public static DropManager instance;
    public UILabel _HeaderCoinLbl;
    public UILabel _HeaderDropItemLbl;
    public ItemIconFx _CoinIconFx;
    public ItemIconFx _DropItemIconFx;

    public List<DropItemFx> _DropItemList; //ドロップアイテムのオブジェクト

    public dropitem[] di = new dropitem[19];

    private Dictionary<string, GameObject> _dic = new Dictionary<string, GameObject>();

    void Awake()
    {
        instance = this;

        for(int i = 0 ; i < di.Length ; i++)
        {
            // If a name appears more than once, the prefab of its last entry is kept.
            _dic[di[i].name] = di[i].go;
        }
    }

    void OnDestroy()
    {
        if(instance == this)
        {
            instance = null;
        }
    }

    //アイテムをドロップ
    public void DropItem(string name, Vector3 position, System.Action getAction = null)
    {
        if(_dic.ContainsKey(name))
        {
            var item = Instantiate(_dic[name], position , Quaternion.identity) as GameObject;
            item.transform.parent = this.transform;

            var dropFx = item.GetComponent<CureDropItemFx>();
            if(dropFx != null && getAction != null)
            {
                // getAction runs when the item is disabled. A normal pickup therefore calls it,
                // while SilentDestroy drops it first.
                dropFx._endAction += getAction;
            }

            SoundManager.instance.PlaySE(2, 17, notPlaySoundTime : 0.05f);
        }
        else
        {
            //Item Name Nothing no ERROR
        }
    }

    void RemoveyDropItem(DropItemFx _item)
    {
        _DropItemList.Remove(_item);
        Destroy(_item);
    }

    public void RemoveDropItems()
    {
        // SilentDestroy removes the item from this list through CureDropItemFx.OnDestroy, so each
        // pass shrinks the list. Other entries are only removed from the list.
        while (_DropItemList.Count != 0)
        {
            var item = _DropItemList[0] as CureDropItemFx;
            if(item != null)
            {
                item.SilentDestroy();
            }
            else
            {
                _DropItemList.Remove(_DropItemList[0]);
            }
        }
    }
}
