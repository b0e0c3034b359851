/*
 * Per-type singleton for update managers: instance finds or creates the single T, and Awake and
 * OnDestroy keep the static reference on one live component.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UpdateManagerSingleton<T> : UpdateManager where T : UpdateManager
{
	private static bool _quited = false;
	protected static T _instance;

	public static T instance {
		get {
			// Lookup order is a GameObject tagged with T's type name, then any T, including
			// inactive ones, under the active scene's roots, then a new tagged GameObject. Nothing
			// is searched after quit.
			if (!_quited && !_instance) {
				string tag = typeof(T).ToString();
				GameObject rootGO = GameObject.FindWithTag(tag);
				if (rootGO) {
					_instance = rootGO.GetComponent<T>();
				}
				if (!_instance) {
					GameObject[] rootGOArray = UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects();
					for (int i = 0, imax = rootGOArray.Length; i < imax; ++i) {
						_instance = rootGOArray[i].transform.GetComponentInChildren<T>(true);
						if (_instance) { break; }
					}
				}
				if (!_instance) {
					if (!rootGO) {
						rootGO = new GameObject(tag);
						rootGO.tag = tag;
					}
					_instance = rootGO.AddComponent<T>();
				}
			}
			return _instance;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		if (_instance == null) {
			_instance = (T)(object)this;
		} else if (_instance != this) {
			if (Application.isPlaying) {
				// A duplicate removes only its component, not its GameObject; DestroyImmediate is
				// used in edit mode, where Destroy cannot be.
				Destroy(this);
			} else {
				DestroyImmediate(this);
			}
		}
	}

	void OnDestroy()
	{
		if (_instance == this) {
			_instance = null;
		}
	}

	void OnApplicationQuit()
	{
		_quited = true;
	}
}
