/*
 * Counts down a limit given in minutes and shows the remaining time as mm:ss on the object named
 * TimeLabel. When the time runs out, it sends TimeUp to the SceneManager object and disables
 * itself.
 */
using UnityEngine;

public class TimeKeeper : SingletonMonoBehaviour<TimeKeeper> {
	public float _timeLimitMin;
	private float _timeLimitSecond;
	private float _elapsed;
	private UILabel _timeLabel;
	
	protected override void Awake () {
		base.Awake();
		_timeLabel = GameObject.Find("TimeLabel").GetComponent<UILabel>();
		_timeLimitSecond = _timeLimitMin * 60;
	}
	
	void Update () {
		_elapsed += Time.deltaTime;
		if(_elapsed >= _timeLimitSecond) {
			GameObject.Find("SceneManager").SendMessage("TimeUp");
			this.enabled = false;
			return;
		}
		// Example: with 90.5 seconds left, floor(90.5/60)=1 and floor(90.5%60)=30, so the label
		// shows 01:30.
		_timeLabel.text = Mathf.Floor((_timeLimitSecond - _elapsed)/60f).ToString().PadLeft(2, '0') + ":" + Mathf.Floor((_timeLimitSecond - _elapsed)%60f).ToString().PadLeft(2, '0');
	}
}
