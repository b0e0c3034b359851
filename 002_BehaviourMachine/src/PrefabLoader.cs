/*
 * In edit mode it names the object after a chosen prefab and keeps only that prefab's name. At run
 * time it deactivates itself unless _Activeate is set. OnEnableRun loads the prefab by name,
 * places a copy under the same parent with the same local position, rotation and scale, then
 * destroys the loader.
 */
using UnityEngine;

public class PrefabLoader : ExecInEditNoLateUpdate {
	public GameObject   _GoPrefab;
	public string       _PrefabName;
	public bool	        _Activeate		= false;

	protected override void AwakeEdit()
	{
		transform.position = Vector3.zero;
		name = "prefab_loader";
	}

	protected override void UpdateEdit()
	{
		if( _GoPrefab )
		{
			name = _GoPrefab.name;
			name += "_prefab_loader";
			_PrefabName = _GoPrefab.name;
			// Only the name is kept, so the prefab is later found through Resources.Load and must
			// sit in a Resources folder.
			_GoPrefab = null;
		}

		if( !string.IsNullOrEmpty( _PrefabName ) )
			name = _PrefabName + "_prefab_loader";
	}

	protected override void AwakeRun()
	{
		if( !_Activeate )
			gameObject.SetActive( false );
	}

	protected override void OnEnableRun()
	{
		GameObject go = (GameObject)Resources.Load( _PrefabName );
		go = Instantiate( go ) as GameObject;
		// Instantiate adds "(Clone)" to the name; removing it gives the copy the prefab's own
		// name.
		go.name = go.name.Replace( "(Clone)", string.Empty );
		go.transform.parent = transform.parent;

		go.transform.localPosition      = gameObject.transform.localPosition;
		go.transform.localEulerAngles   = gameObject.transform.localEulerAngles;
		go.transform.localScale         = gameObject.transform.localScale;

		// Removing the loader leaves only the spawned copy in its place.
		Destroy( gameObject );
	}

	public void Activate()
	{
		gameObject.SetActive( true );
	}
}
