/*
 * Each frame, finds the nearest NPC body collider within 2 units and shows or hides the
 * "fukidashi" child of the NPC tracked from the previous frame.
 */
using UnityEngine;

public class NpcSelector : MonoBehaviour {
	public GameObject npc = null;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		/// npcの吹き出し確認
		GameObject new_npc = NearNpc();
		bool is_active = (new_npc != null);
		if( npc != null ) {
			Transform fukidashi = npc.transform.Find("fukidashi");
			if( fukidashi != null ) {
				// The previous NPC keeps its balloon only if it is still the nearest one. A newly
				// found NPC gets its balloon one frame later, once it has become the tracked one.
				fukidashi.gameObject.SetActive(is_active && npc == new_npc);
			}
		}
		npc = new_npc;
	}
	
	GameObject NearNpc() {
		int layerMask = (1 << Constants.LAYER_NPC_BODY);
		// The sphere test uses 3D distance, but the ranking below compares x/y only.
		Collider[] coliders = Physics.OverlapSphere(transform.position, 2.0f, layerMask);
		
		float min_dist = float.MaxValue;
		Collider result = null;
		foreach( Collider col in coliders ) {
			if(min_dist > Vector2.Distance(transform.position, col.transform.position) ) {
				result = col;
				min_dist = Vector2.Distance(transform.position, col.transform.position);
			}
		}
		return (result != null) ? result.gameObject : null;
	}
}
