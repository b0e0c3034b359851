/*
 * Keeps reusable instances of one prefab under a pool name, so callers take and return GameObjects
 * rather than instantiating them. Each pool component waits in a startup coroutine and resolves
 * its prefab, either directly or from a bundle. It then registers itself and fills a static
 * PoolStack for its name with deactivated instances. GetInstance takes a free entry, or recycles
 * the earliest-spawned one when none is free, and ReleaseInstance deactivates an instance and
 * frees it. Pools sharing a name share one stack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UniRx;

public class GameObjectPool : LordaVik
{
    [SerializeField]
    private string _poolName = string.Empty;
    [SerializeField]
    private string _bundleCategory = string.Empty;
    [SerializeField]
    private string _bundlePath = string.Empty;
    [SerializeField]
    private Transform _prefab = null;
    [SerializeField]
    private bool _runAfterDownload = false;
    /// <summary>
    /// Instances created at startup. Spawn never instantiates more, so once all are out it recycles
    /// the oldest.
    /// </summary>
    [SerializeField]
    private int _initialCount = 10;
    [SerializeField]
    private PoolStoreType _poolStoreType = PoolStoreType.in_pool_container;

    /// <summary>
    /// Objects this component added to the shared stack; OnDestroy removes exactly these, leaving
    /// entries from other pools with the same name.
    /// </summary>
    private List<GameObject> _pooledObjs = new List<GameObject>();

    public GameObjectPool()
    { }

    /// <summary>
    /// Static state shared by every pool: the registered pools, one stack per pool name, and the
    /// container created by the first Awake.
    /// </summary>
    private static List<GameObjectPool> pools = new List<GameObjectPool>();
    private static Dictionary<string, PoolStack> poolStackDic = new Dictionary<string, PoolStack>();
    private static Transform poolContainer = null;

    private class PoolStack
    {
        /// <summary>
        /// One pooled object; spawnedNum holds the stack's counter at its last Get, so a lower
        /// value means it was spawned longer ago.
        /// </summary>
        private class PooledObj
        {
            public GameObject obj  = null;
            public bool isSpawned = false;
            public int spawnedNum = 0;

            public PooledObj(GameObject obj)
            {
                if (obj == null)
                    throw new UnityException("obj is null when making pool object.");
                this.obj = obj;
                this.isSpawned = false;
                this.spawnedNum = 0;
            }

            public GameObject Get(int spawnedNum)
            {
                this.isSpawned = true;
                this.spawnedNum = spawnedNum;
                return obj;
            }
        }

        private List<PooledObj> objList = new List<PooledObj>();
        private int spawnedNum = 0;
        private string poolName = null;

        private System.IDisposable disposer = null;
        
        public PoolStack(string poolName)
        {
            this.poolName = poolName;
        }

        public GameObject Spawn()
        {
            GameObject spawnedObj = null;

            for (int i = 0; i < objList.Count; i++)
            {
                if (!objList[i].isSpawned && objList[i].obj != null)
                {
                    spawnedObj = objList[i].Get(spawnedNum++);
                    if (spawnedObj == null)
                        throw new UnityException("spawning object is null. : poolName : " + this.poolName);
                    spawnedObj.SetActive(true);
                    return spawnedObj;
                }
            }

            // All entries are busy, so the one with the lowest spawnedNum is reused, skipping
            // destroyed objects; for example, values 7, 5, 9 pick index 1. If the list is empty or
            // every object is destroyed, oldNum stays int.MaxValue and this throws.
            int oldNum = int.MaxValue;
            int oldIndex = 0;
            for (int i = 0; i < objList.Count; i++)
            {
                if (oldNum > objList[i].spawnedNum && objList[i].obj != null)
                {
                    oldNum = objList[i].spawnedNum;
                    oldIndex = i;
                }
            }

            if (oldNum == int.MaxValue)
            {
                throw new UnityException("pooled obj is nothing. it might be obj is destroyed after adding to pool. : " + this.poolName);
            }

            spawnedObj = objList[oldIndex].Get(spawnedNum++);
            // Toggling off then on gives the recycled object's components OnDisable and OnEnable,
            // as if it had been released and spawned again.
            spawnedObj.SetActive(false);
            spawnedObj.SetActive(true);

            return spawnedObj;
        }

        public void Despawn(GameObject obj)
        {
            for (int i = 0; i < objList.Count; i++)
            {
                if (objList[i].obj == obj)
                {
                    obj.SetActive(false);
                    objList[i].isSpawned = false;
                    return;
                }
            }

            throw new UnityException("target obj is not pooled one. : " + obj);
        }

        public int Count()
        {
            return objList.Count;
        }

        public void Add(GameObject obj)
        {
            objList.Add(new PooledObj(obj));

            if (disposer == null)
            {
                // UniRx checks once per frame how many entries hold a destroyed object, and logs
                // an error whenever that count changes to a positive value.
                disposer = this.ObserveEveryValueChanged(o => o.objList.Count(po => po != null && po.obj == null))
                .Subscribe(cnt =>
                {
                    if (cnt > 0) Debug.LogError("PoolStack : null value is in objList. : cnt : " + cnt + " : poolName : " + this.poolName);
                });
            }
        }

        public void Remove(GameObject obj)
        {
            for (int i = 0; i < objList.Count; i++)
            {
                if (objList[i].obj == obj)
                {
                    objList.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Drops the first removeSize entries, so a size above Count throws; with 0 it drops
        /// nothing and only disposes the watcher once the list is empty.
        /// </summary>
        public void RemoveOld(int removeSize, bool destroyFlag = false)
        {
            objList.RemoveRange(0, removeSize);

            if (objList.Count == 0 && disposer != null)
            {
                disposer.Dispose();
            }
        }
    }

    /// <summary>
    /// Pools register only after their startup coroutine finishes; before that, this returns null
    /// and logs an error.
    /// </summary>
    public static GameObjectPool GetPool(string name)
    {
        GameObjectPool _pool = pools.FirstOrDefault(p => p._poolName.Equals(name));
        if (_pool != null)
        {
            return _pool;
        }
        else
        {
            Debug.LogError("no asigned pool object. : name : " + name);
        }

        return null;
    }

    void Awake()
    {
        if (poolContainer == null)
        {
            GameObject _container = new GameObject("_GameObjectPoolContainer");
            poolContainer = _container.transform;
        }

        StartCoroutine(PoolObjects());
    }

    IEnumerator PoolObjects()
    {
        // Startup delay: with _runAfterDownload, poll every 0.5 s until one of the listed scene
        // flags is set; otherwise wait a fixed 1 s.
        if (this._runAfterDownload)
        {
            while (true)
            {
                if (SceneManager._isLoginBonusScene || SceneManager._isTownScene || SceneManager._isBattleMapScene || SceneManager._isBattleScene || SceneManager._isTutorialScene)
                    break;

                yield return new WaitForSeconds(0.5f);
            }
        }
        else
        {
            yield return new WaitForSeconds(1.0f);
        }

        // A bundle resource is loaded only when no prefab is assigned and both category and path
        // are set; a missing resource throws.
        if (this._prefab == null && !string.IsNullOrEmpty(this._bundleCategory) && !string.IsNullOrEmpty(this._bundlePath))
        {
            GameObject obj = SingletonMonoBehaviour<ResourceManager>.instance.getResource<GameObject>(this._bundleCategory, this._bundlePath);
            if (obj == null)
            {
                throw new UnityException("fail to get resource : _bundleCategory : " + this._bundleCategory + " : _bundlePath : " + this._bundlePath);
            }
            else
            {
                this._prefab = obj.transform;
            }
        }

        if (this._prefab == null)
        {
            throw new UnityException("the original object is null in GameObjectPool.");
        }

        pools.Add(this);
        // Pools with the same name share one stack, so their instances are handed out together.
        if (!poolStackDic.ContainsKey(_poolName))
        {
            poolStackDic.Add(_poolName, new PoolStack(_poolName));
        }

        for (int i = 0; i < this._initialCount; i++)
        {
            // Each instance gets OnInstantiate with this pool, is added to the stack and
            // _pooledObjs, then parented and activated. It is then released, which deactivates it
            // and marks it free.
            GameObject go = (GameObject)Instantiate(this._prefab.gameObject);
            IPooledObject _poolObj = go.FindObjectOfInterface<IPooledObject>();
            if (_poolObj != null)
            {
                _poolObj.OnInstantiate(this);
            }
            ResetInstance(go, true);
            ReleaseInstance(go);
        }
    }

    /// <summary>
    /// The stack for _poolName must already exist, or the dictionary lookup throws. Assigning
    /// transform.parent keeps world position, so the position set here survives the move into pool
    /// storage.
    /// </summary>
    public GameObject GetInstance(Vector3 position = new Vector3())
    {
        GameObject go = poolStackDic[_poolName].Spawn();
        go.transform.position = position;
        ResetInstance(go, false);
        return go;
    }

    private void ResetInstance(GameObject obj, bool addPool = false)
    {
        if (addPool)
        {
            poolStackDic[_poolName].Add(obj);
            _pooledObjs.Add(obj);
        }
        SetParentInPool(obj);
        obj.SetActive(true);
    }

    /// <summary>
    /// Returns quietly if the object or this pool is already destroyed. Without storeInPool the
    /// object keeps its current parent and is only deactivated and marked free.
    /// </summary>
    public void ReleaseInstance(GameObject obj, bool storeInPool = false, bool noWait = false)
    {
        if (obj == null || this.gameObject == null)
        {
            return;
        }

        if (storeInPool)
        {
            // An inactive object released with storeInPool and without noWait is reparented and
            // despawned at end of frame instead, after checking again that both still exist.
            if (!obj.activeInHierarchy && !noWait)
            {
                this.WaitEndOfFrame(() =>
                {
                    if (obj == null || this.gameObject == null)
                    {
                        return;
                    }
                    SetParentInPool(obj);
                    poolStackDic[_poolName].Despawn(obj);
                } );
                return;
            }
            SetParentInPool(obj);
        }
        poolStackDic[_poolName].Despawn(obj);
    }

    private void SetParentInPool(GameObject obj)
    {
        if (this._poolStoreType == PoolStoreType.in_pool_container)
        {
            obj.transform.parent = poolContainer;
        }
        else if (this._poolStoreType == PoolStoreType.under_gamobjeobjectpool)
        {
            obj.transform.parent = this.transform;
        }
    }

    /// <summary>
    /// Removes the entries this pool added from the shared stack, and the stack itself once it
    /// is empty.
    /// </summary>
    void OnDestroy()
    {
        pools.Remove(this);

        if (!poolStackDic.ContainsKey(_poolName))
        {
            return;
        }

        foreach (GameObject obj in _pooledObjs)
            poolStackDic[_poolName].Remove(obj);
        // Removes nothing, but disposes the destroyed-entry watcher if this pool's removals
        // emptied the stack.
        poolStackDic[_poolName].RemoveOld(0);
        if (poolStackDic[_poolName].Count() == 0)
        {
            poolStackDic.Remove(_poolName);
        }
    }

    public enum PoolStoreType
    {
        none = 0,
        in_pool_container = 1,
        under_gamobjeobjectpool = 2
    }
}
