/*
 * Keeps a fixed pool of 16 clones of the "Player" prefab, loaded asynchronously from Resources
 * when Start runs. isReady stays false until every clone is made. Spawn takes the first pooled
 * clone, moves it to the active list, optionally reparents it and calls OnSpawn. It returns null
 * before the pool is ready or when the pool is empty, since the pool never grows. ReturnInPool
 * reverses this and calls OnReturnInPool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BehaviourMachine;

public class PlayerObjectPool : SingletonMonoBehaviour<PlayerObjectPool>
{
	private List<GameObject> _PoolList = new List<GameObject>();
	
	private List<GameObject> _ActiveList = new List<GameObject>();
	private int _PoolNum = 16;
	
	private bool ready = false;
	public bool isReady{get{return ready;}}
	
	public int poolCount{get{return _PoolList.Count;}}
	
	void Start()
	{
		StartCoroutine(MakePoolList());
	}
	
	/// <summary>
	/// Recursively activates inactive objects that carry a StateMachine, except those named
	/// "Skill", and records each one it switched on.
	/// </summary>
	private void traverse(GameObject go, List<GameObject> activatedFromInActive)
	{
		if (go.activeSelf == false && go.GetComponent<StateMachine>() != null && go.name != "Skill") //phantom skill bug fix
		{
			go.SetActive(true);
			activatedFromInActive.Add(go);
		}
		for (int i = 0; i < go.transform.childCount; i++)
		{
			GameObject child = go.transform.GetChild(i).gameObject;
			traverse(child, activatedFromInActive);
		}
	}
	
	/// <summary>
	/// Destroys any earlier clones before rebuilding. Each clone survives scene loads and goes
	/// through ReturnInPool, so it starts inactive under the pool with OnReturnInPool already
	/// called.
	/// </summary>
	IEnumerator MakePoolList()
	{
		ready = false;
		foreach (GameObject i in _PoolList)
		{
			Destroy(i);
		}
		_PoolList.Clear();
		_ActiveList.Clear();
		var req = Resources.LoadAsync<GameObject>("Player");
		yield return req;
		GameObject obj = req.asset as GameObject;
		
		for (int i = 0; i < _PoolNum; i++)
		{
			GameObject clone = Instantiate(obj) as GameObject;
			DontDestroyOnLoad(clone);
			ReturnInPool(clone);
		}
		ready = true;
	}
	
	public GameObject Spawn(GameObject parent)
	{
		if (!ready)
		{
			return null;
		}
		
		if (_PoolList.Count == 0)
		{
			return null;
		}
		// Spawning takes the first entry, so returned objects are handed out again in the order
		// they came back.
		GameObject spawnOb = _PoolList.First();
		_PoolList.Remove(spawnOb);
		_ActiveList.Add(spawnOb);
		if (parent != null)
		{
			spawnOb.ResetTransform(parent, false);
		}
		PlayerCharacter playOb = spawnOb.GetComponent<PlayerCharacter>();
		playOb.OnSpawn();
		return spawnOb;
	}
	
	/// <summary>
	/// The Contains checks keep a repeated return from listing the object twice, but OnReturnInPool
	/// runs on every call.
	/// </summary>
	public void ReturnInPool(GameObject playerObject)
	{
		if (_ActiveList.Contains(playerObject))
		{
			_ActiveList.Remove(playerObject);
		}
		playerObject.transform.parent = this.transform;
		playerObject.SetActive(false);
		
		if (!_PoolList.Contains(playerObject))
		{
			_PoolList.Add(playerObject);
		}
		
		PlayerCharacter playOb = playerObject.GetComponent<PlayerCharacter>();
		playOb.OnReturnInPool();
	}
}
