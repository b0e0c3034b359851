/*
 * Records each subclass component's GameObject in a static map keyed by object name and runtime
 * type, and exposes it through a gameObject property and a cached component lookup.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class PrefabStorage : MonoBehaviour {

	private string key;
	private Component instance;
     
	private static Dictionary<string, GameObject> map = new Dictionary<string, GameObject>();
     
	protected virtual void Awake() {
		string name = base.gameObject.name;
		string type = GetType().ToString();
		// Dictionary.Add throws if an object with the same name and subclass is already
		// registered.
		map.Add( name + ":" + type, base.gameObject );
		key = name + ":" + type;
		instance = base.gameObject.GetComponent( GetType() );
	}
     
	void OnDestroy() {
		if( key != null ) {
			map.Remove(key);
		}
		instance = null;
	}
     
	/// <summary>
	/// The key is rebuilt from the current name, so renaming the object after Awake makes this
	/// return null.
	/// </summary>
	public new GameObject gameObject {
		get {
			string name = base.gameObject.name;
			string type = GetType().ToString();
			if( map.ContainsKey(name + ":" + type) )
				return map[name + ":" + type];
			else
				return null;
		}
	}
     
	public T Instance<T>() where T : Component {
		if (instance == null) {
			instance = gameObject.GetComponent<T>();
		}
		return (T) instance;
	}
}
