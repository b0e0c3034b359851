using UnityEngine;

/// <summary>
/// The object of an asset bundle that lists the prefabs the bundle carries.
/// </summary>
public class AssetBundlePrefab : MonoBehaviour
{
	public Object[] prefabs;
}
