/*
 * Runs the slash stage. While it is active, each attack-state event from the player enables the
 * first idle slash after a short delay, and the local player's other-attack button is turned off.
 * A countdown from the effect time, or from a synced remaining time, ends in Deactivate.
 * Deactivate unsubscribes, deactivates every slash, restores the button and hides the root. Active
 * slashes are written to and read from "x:y:timer" strings for state sync.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StockSlashChildRootSkillFx : BaseSkillFx
{
	public StockSlashChildSkillFx[] _slashes;

	private BattleInput _BattleInput;

	private float _fxTimer;
	public float FxTimer { get { return _fxTimer; } }
	/// <summary>
	/// ReceiveCurrentFxSync clears this briefly so that enabling skips OnEnable's normal start.
	/// </summary>
	private bool _runOnEnable = true;

	public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
	{
		base.Init(player, skillId, slot_no, lv);

		_BattleInput = BattleInput.instance;

		foreach (var slash in _slashes)
			slash.Init(player, skillId, slot_no, lv);
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		if (_runOnEnable == false)
			return;

		_Player._PlayerEvents.OnAtkState += OnAtkEnable;

		if (_Player.isMe)
			_BattleInput.SetCurrentAnotherAtkBtnActive(false);

		StartCoroutine(StartFx());
	}

	protected override void Update()
	{
		base.Update();
		
		// Counts down to exactly 0 and then stops; StartFx waits on this value.
		if (_fxTimer > 0)
		{
			_fxTimer -= Time.deltaTime;
			if (_fxTimer < 0)
				_fxTimer = 0;
		}
	}

	private IEnumerator StartFx(float timer = 0)
	{
		// A timer of 0 means use the effect time, so StartFx() runs for _effectTime and
		// StartFx(2.5f) runs for 2.5 s.
		_fxTimer = (timer == 0 ? _effectTime : timer);
		while (_fxTimer > 0)
			yield return null;

		Deactivate();
	}

	public void OnAtkEnable(string stateNum)
	{		
		var curWeaponCount		= _Player._CurrentWeaponChainCount;
		// If every slash is already active, the event is ignored.
		var firstInactiveSlash	= _slashes.Where(s => !s._isActive).FirstOrDefault();

		if (firstInactiveSlash != null)
		{
			var delay = (curWeaponCount == 3 ? 0.36f : 0.1f);
			// The delay is tied to gameObject, so the LeanTween.cancel in Deactivate drops any
			// activation still pending.
			LeanTween.delayedCall(gameObject, delay, () =>
			{
				firstInactiveSlash.gameObject.SetActive(true);
			});
		}
	}

	public void Deactivate()
	{
		LeanTween.cancel(gameObject);

		_Player._PlayerEvents.OnAtkState -= OnAtkEnable;

		for (var i = 0; i < _slashes.Length; i++)
			_slashes[i].Deactivate();
		
		if (_Player.isMe)
			_BattleInput.SetCurrentAnotherAtkBtnActive(true);

		gameObject.SetActive(false);
	}

	public List<string> GetCurrentActiveSlashStateList()
	{
		var result = new List<string>();
		foreach (var slash in _slashes)
		{
			if (slash.gameObject.activeSelf)
			{
				var slashPos	= slash.transform.position;
				// Invariant culture keeps '.' as the decimal separator so the receiver can parse
				// strings such as "1.5:-2:3.25".
				var state			= slashPos.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + ":" + slashPos.y.ToString(System.Globalization.CultureInfo.InvariantCulture) + ":" + slash.FxTimer.ToString(System.Globalization.CultureInfo.InvariantCulture);
				result.Add(state);
			}
		}

		return result;
	}

	public override void ReceiveCurrentFxSync(Dictionary<string, object> data)
	{
		// If the effect is already running here, the sync is ignored.
		if (gameObject.activeSelf)
			return;

		var includedTime		= (float)data["remain_time"];

		// Enables the object without OnEnable's subscription and full-length timer, then
		// subscribes and starts with the received time.
		_runOnEnable = false;
		gameObject.SetActive(true);
		_runOnEnable = true;
		_Player._PlayerEvents.OnAtkState += OnAtkEnable;

		StartCoroutine(StartFx(includedTime));

		var slashStateList = data.Where(p => p.Key.StartsWith("slash_state_"))
										.Select(p => (string) p.Value)
										.ToList();

		// Keys are rebuilt as slash_state_0 to n-1, so the sender must number them from 0 without
		// gaps, as StockSlashSkillFx does; state i goes to slash i.
		for (var i = 0; i < slashStateList.Count; i++)
		{
			var key			= "slash_state_" + i;
			var sashState		= (string) data[key];
			var stateData		= sashState.Split(':');
			// The parts are x, y and the slash's remaining time.
			var pos			= new Vector3(float.Parse(stateData[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(stateData[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(stateData[1], System.Globalization.CultureInfo.InvariantCulture));
			var timer			= float.Parse(stateData[2], System.Globalization.CultureInfo.InvariantCulture);

			_slashes[i].ActivateForFirstSync(timer, pos);
		}
	}
}
