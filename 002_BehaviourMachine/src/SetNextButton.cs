/*
 * Labels a button with a quest map's name. When the button is pressed, it asks the server to start
 * that map.
 */
using UnityEngine;

public class SetNextButton : MonoBehaviour {
	public UILabel nextButtonName;
	public UIButton nextUIButton;
	private int mapId;

	public void SetNextUIButton(int mapId) {
		this.mapId = mapId;
		MQuestMap map = DatabaseHelper.GetQuestMap (mapId);
		nextButtonName.text = map.name; 
		EventDelegate.Add(nextUIButton.onClick, PushNextButton);
	}

	public void PushNextButton() {
		// Turns off every collider under the parent so that no button can be pressed while the
		// request is pending. The first callback stores the map id and loads the battle map. The
		// second callback turns the colliders back on.
		foreach (BoxCollider c in gameObject.transform.parent.gameObject.GetComponentsInChildren<BoxCollider> ()) {
			c.enabled = false;
		}

		ApiMapStart api = new ApiMapStart ();
		api.SendRequest (mapId, () => {
			UserDataManager._MapId = mapId;
			SceneManager.LoadBattleMapScene ();
		},() => {
			foreach (BoxCollider c in gameObject.transform.parent.gameObject.GetComponentsInChildren<BoxCollider> ()) {
				c.enabled = true;
			}
		});
	}
}
