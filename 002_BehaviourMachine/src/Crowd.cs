/*
 * Animates a crowd backdrop: every two seconds it swaps the renderer between two materials, and it
 * scrolls the texture horizontally at 0.1 units per second.
 */
using UnityEngine;

public class Crowd : MonoBehaviour {
	public Material[] materials;
	float speed = 0.1f;
	float delta = 0;
	int count;
	Vector2 offset = new Vector2();

	void Start()
	{
		// Both materials tile their texture twice across; the array needs at least two entries.
		materials[0].mainTextureScale = new Vector2(2, 1);
		materials[1].mainTextureScale = new Vector2(2, 1);
	}

	void Update () {
		delta += Time.deltaTime;
		if ( delta > 2 ) {
			delta = 0.0f;
			count++;
			GetComponent<Renderer>().material = materials[(count % 2 == 0) ? 0 : 1];
		}

		offset += new Vector2( Time.deltaTime * speed, 0);
		GetComponent<Renderer>().material.mainTextureOffset =offset;
	}
}
