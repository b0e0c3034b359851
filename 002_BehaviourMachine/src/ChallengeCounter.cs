/*
 * Shows the count on a scene label at wake-up and sends GameOver to the scene manager once the
 * count hits zero.
 */
using UnityEngine;

public class ChallengeCounter : SingletonMonoBehaviour<ChallengeCounter> {

	public int _count;
	UILabel _countLabel;

	protected override void Awake () {
		base.Awake();
		_countLabel = GameObject.Find ("Label_player_count").GetComponent<UILabel>();
		_countLabel.text = "X" + _count;
	}
	
	// Update is called once per frame
	void Update () {
		if (_count == 0) {
			GameObject.Find ("SceneManager").SendMessage ("GameOver");
			// Turning the component off stops Update, so GameOver is sent only once.
			enabled = false;
		}
	}
}
