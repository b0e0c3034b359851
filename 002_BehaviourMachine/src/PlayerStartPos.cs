/*
 * A start point made of an anchor transform and an area size, drawn as a gizmo and used to pick
 * random spawn spots.
 */
using UnityEngine;

[System.Serializable]
public class PlayerStartPos {

	public Vector2 _V2RandomArea;
	public Transform _TraPos;

	public void DrawGizmo()
	{
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireCube(_TraPos.position, new Vector3(_V2RandomArea.x, _V2RandomArea.y));
	}
	
	public Vector3 GetRandomPos()
	{
		// Picks x and y within half the area on each side of the anchor, leaving z unchanged. For
		// example, an area of (4,2) gives x offsets from -2 to 2.
		return _TraPos.position + Vector3.right * Random.Range(-_V2RandomArea.x / 2, _V2RandomArea.x / 2) + Vector3.up * Random.Range(-_V2RandomArea.y / 2, _V2RandomArea.y / 2);
	}
}
