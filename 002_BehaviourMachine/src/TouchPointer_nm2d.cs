/*
 * Tap-to-move on a 2D navmesh. A press computes a path to the touched world point, places the
 * pointer marker at the path's end and sends "RUN" to the player's state machine. Update then
 * moves the player toward path[0] at speed units per second, dropping each point once within 0.5
 * units. While the path is empty, it sends "FINISHED" and hides the marker every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using NavMesh2D = PigeonCoopToolkit.Navmesh2D.NavMesh2D;
public class TouchPointer_nm2d : SingletonMonoBehaviour<TouchPointer_nm2d> {
	public CharacterComponent player;

	public Vector2 goal = new Vector2();
	
	private GameObject pointer;
	private float speed = 5;
	private List<Vector2> path = null;
	private Vector2 playerPosition;
	private bool moving;
	// Use this for initialization
	void Start () {
		// Touches that hit no other UI object are routed to this object, which is how OnPress
		// receives background taps.
		UICamera.fallThrough = gameObject;
		// The first child is the marker, hidden until a path exists.
		pointer = transform.GetChild(0).gameObject;
		pointer.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		if (player == null) {
			// The player is looked up by the "Player" tag each frame until one is found.
			if (GameObject.FindWithTag("Player")){
				player = GameObject.FindWithTag("Player").GetComponent<CharacterComponent>();
			}
		} else {
			//キャラが画面内にいるかチェックしないと映らない
			if (path != null && path.Count > 0) {
				player.transform.position = Vector2.MoveTowards(player.transform.position, path[0] , speed * Time.deltaTime);
				
				ChangeDirection(playerPosition);
				playerPosition = player.transform.position;
				// The 0.5 unit radius lets the player move on before landing exactly on the point.
				if (Vector2.Distance(player.transform.position, path[0]) < 0.5f){
					path.RemoveAt(0);
				}
			} else {
				player._fsm.SendEvent("FINISHED");
				pointer.SetActive(false);
			}
		}
	}
	
	private void OnPress(bool pressed) {
        //Get closest and smoothed path
			if (pressed) {
				path = null;
				
				Vector3 touchPoint = GetTouchPoint(UICamera.currentTouch);
				path = NavMesh2DMovePlus.GetClosestSmoothedPath(player.transform.position, touchPoint);
				
				
				if (path.Count > 0) {
					// The first path ends on a navmesh node near the tap. It is re-smoothed from
					// the player to that end point while the Obstacle box colliders are on, and
					// they are switched off again afterwards.
					ChangeObstacleColliderEnable(true);
					path = NavMesh2D.GetSmoothedPath(player.transform.position, path[path.Count - 1]);
					ChangeObstacleColliderEnable(false);
				}
				
				if (path.Count > 0) {
					transform.position = path[path.Count - 1];
					pointer.SetActive(true);
					player._fsm.SendEvent("RUN");
				}
			}
	}
	
	private Vector3 GetTouchPoint(UICamera.MouseOrTouch touch) {
		// A z of 5 is the distance in front of the camera at which the screen point becomes a
		// world point.
		Vector3 pos = new Vector3 (touch.pos.x, touch.pos.y , 5.0f);
		return Camera.main.ScreenToWorldPoint(pos);
	}
	
	private void ChangeDirection(Vector2 pos) {
		if (player) {
			float deltaX;
			deltaX = pos.x - player.transform.position.x;

			if (deltaX == 0) {
				return;
			}
		}
	}
	
	private void ChangeObstacleColliderEnable(bool colliderEnable) {
		var obstacles = GameObject.FindGameObjectsWithTag("Obstacle");
		foreach (GameObject obstacle in obstacles){
			// Every object tagged "Obstacle" must carry a BoxCollider2D, or this line throws.
			obstacle.GetComponent<BoxCollider2D>().enabled = colliderEnable;
		}
	}
}
