using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of copies of one prefab, found by the prefab. An instance goes back to the pool when its
/// user deactivates it; GetInstance hands out an inactive one, makes a new one while under
/// maxCount, and otherwise takes back the one handed out longest ago.
/// </summary>
public class Pool : MonoBehaviour
{
	private static readonly Dictionary<GameObject, Pool> _Pools = new Dictionary<GameObject, Pool>();

	public int maxCount = int.MaxValue;

	private GameObject _prefab;
	private readonly List<GameObject> _instances = new List<GameObject>();

	/// <summary>
	/// Returns the pool of this prefab, making it on first use.
	/// </summary>
	public static Pool GetObjectPool(GameObject prefab)
	{
		Pool pool;
		if (_Pools.TryGetValue(prefab, out pool) && pool != null)
		{
			return pool;
		}
		GameObject holder = new GameObject("Pool(" + prefab.name + ")");
		pool = holder.AddComponent<Pool>();
		pool._prefab = prefab;
		_Pools[prefab] = pool;
		return pool;
	}

	public GameObject GetInstance()
	{
		_instances.RemoveAll(o => o == null);

		GameObject obj = _instances.Find(o => !o.activeSelf);
		if (obj == null)
		{
			if (_instances.Count < maxCount)
			{
				obj = (GameObject)Instantiate(_prefab, transform);
			}
			else
			{
				obj = _instances[0];
			}
		}
		// The list is kept in hand-out order, so the first entry is the longest out.
		_instances.Remove(obj);
		_instances.Add(obj);
		obj.SetActive(true);
		return obj;
	}

	/// <summary>
	/// Destroys every instance and the pool itself.
	/// </summary>
	public void DestroyPoolObj()
	{
		foreach (GameObject obj in _instances)
		{
			if (obj != null)
			{
				Destroy(obj);
			}
		}
		_instances.Clear();
		if (_prefab != null && _Pools.ContainsKey(_prefab) && _Pools[_prefab] == this)
		{
			_Pools.Remove(_prefab);
		}
		Destroy(gameObject);
	}
}
