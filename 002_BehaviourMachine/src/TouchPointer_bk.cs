/*
 * Moves the player toward a point tapped on terrain. A press sets a NavMeshAgent destination and
 * shows a pointer marker. Each frame, the player is then placed at the agent's position until it
 * comes within 0.5 of the pointer.
 */
using UnityEngine;

public class TouchPointer_bk : SingletonMonoBehaviour<TouchPointer_bk>
{
		public CharacterComponent player;
		public Vector2 goal;
		public NavMeshAgent navi;
		private GameObject pointer;

		private bool moving;

		private float speed = 5.0f;

		void Start ()
		{
				// NGUI sends touches that no other UI handles to this object, which is what makes
				// OnPress fire for taps on the scene.
				UICamera.fallThrough = gameObject;
				pointer = transform.GetChild (0).gameObject;
				pointer.SetActive (false);
		}

		void Update ()
		{
				if (player == null) {
						// The player is looked up by tag every frame until one exists, so no
						// movement happens before then.
						GameObject found = GameObject.FindWithTag ("Player");
						if (found != null)
								player = found.GetComponent<CharacterComponent> ();
				} else {
						if (moving) {
								// The agent's z is used for both y and z, so ground-plane movement
								// becomes x,y movement on the player.
								player.transform.position = new Vector3 (navi.transform.position.x, navi.transform.position.z, navi.transform.position.z);
								player._fsm.SendEvent (-33861388);
								
								// The Vector2 conversion drops z, so arrival is judged on x and y
								// only.
								if (Vector2.Distance (player.transform.position, transform.position) < 0.5f) {
										moving = false;
										
										player._fsm.SendEvent ("FINISHED");
										pointer.SetActive (false);
								}
						}
				}
		}

		void OnPress (bool pressed)
		{
				if (pressed) {
						Vector3 touchPoint = GetTouchPoint (UICamera.currentTouch);
						if (Ray (touchPoint)) {
								moving = true;
								transform.position = touchPoint;
								pointer.SetActive (true);
								changeDirection (touchPoint);
						}
				}
		}

		private Vector3 GetTouchPoint (UICamera.MouseOrTouch touch)
		{
				// A depth of 5 from the camera decides where the screen touch lands in world
				// space.
				Vector3 pos = new Vector3 (touch.pos.x, touch.pos.y, 5);
				return Camera.main.ScreenToWorldPoint (pos);
		}
	
		/**
	 * タッチした位置にRayを飛ばし、何かに衝突したら座標を格納
	 * 衝突したら真、してなかったら偽が戻る
	 * 
	 * 格納された座標を参照して、ナビメッシュを設定する
	 */
		private bool Ray (Vector2 pos)
		{
				float x = pos.x;
				float y = pos.y;
				int layer_mask = 1 << Constants.LAYER_TERRAIN;
				// The mask covers both the terrain layer and the terrain mask layer. The & 0x1f
				// keeps the shift within 0 to 31.
				layer_mask |= 1 << (Constants.LAYER_TERRAIN_MASK & 0x1f);
				RaycastHit hit;
				// The touch's y is reused as the ray's z, matching the x,y to x,z mapping used for
				// the player. The ray is cast downward for up to 100 units.
				if (Physics.Raycast (new Vector3 (x, y, y), Vector3.down, out hit, 100, layer_mask)) {
						if (hit.transform.gameObject.layer == Constants.LAYER_TERRAIN) {
								if (navi.pathStatus != NavMeshPathStatus.PathInvalid) {
										navi.SetDestination (new Vector3 (hit.point.x, navi.transform.position.y, hit.point.z));
										return true;
								}
						}
						// Only a hit on the terrain layer with a valid path sets a
						// destination and returns true.
						return false;
				} else
						return false;

		}

		private void changeDirection (Vector2 pos)
		{
		}
}
