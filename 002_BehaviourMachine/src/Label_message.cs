/*
 * Queues on-screen information messages and shows them one at a time as labels that tip up, hold,
 * and tip away. InformationManager keeps the queue and a play flag, and each label's destroy
 * callback clears the flag and starts the next message. Label_message animates its x rotation from
 * -90 to 0 degrees at its speed, waits 4 seconds, rotates back to -90 and then destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MsgInfo
{
	public string msg;
	public float speed;
	public Color color;
}

public class InformationManager : MonoBehaviour
{
	public static InformationManager _InformationManager = null;
	public static GameObject obj = null; // 管理
	public static GameObject lbl = null; // ダイアログ消す用

	public bool _IsPlay = false;

	private GameObject _Pref = null;
	List<MsgInfo> _Msgs = new List<MsgInfo>();

	private void Awake ()
	{
		_InformationManager = this;
	}

	public static InformationManager GetInstance ()
	{
		return _InformationManager;
	}

	/// <summary>
	/// Removes the current label at once and moves on to the next queued message; the label's own
	/// destroy callback is not invoked.
	/// </summary>
	public static void Crean()
	{
		if (lbl != null) {
			Destroy(lbl);
			GetInstance()._IsPlay = false;
			GetInstance().CallNextMessage();
		}
	}

	private void CallNextMessage()
	{
		if (_IsPlay) {
			return;
		}

		if (_Msgs.Count == 0) {
			return;
		}

		if (_Pref == null) {
			_Pref = (GameObject)Resources.Load("LocalData/InformationManager/Label_message");
		}

		lbl = Instantiate(_Pref) as GameObject;
		lbl.transform.parent = this.transform;
		// Each label is placed at a fixed local position under the manager, at unit scale.
		lbl.transform.localPosition = new Vector3(-400, 170, 2);
		lbl.transform.localScale = Vector3.one;
		lbl.gameObject.SetActive(true);
		
		Label_message lm = lbl.GetComponent<Label_message>();
		lm._DestroyCallBack += DestroyCallBack;
		
		lm.SetText(_Msgs[0].msg);
		lm.SetColoer(_Msgs[0].color);
		lm.SetSpeed(_Msgs[0].speed);
		lm.SetStand(true);

		_Msgs.RemoveAt(0);
		_IsPlay = true;
	}

	public void addInfo(string msg, Color color = default(Color), float speed = 100)
	{
		// The default color is transparent black, so that exact color cannot be requested and
		// becomes white instead.
		if (color == default(Color)) {
			color = Color.white;
		}

		MsgInfo mi = new MsgInfo();
		mi.msg = msg;
		mi.color = color;
		mi.speed = speed;
		_Msgs.Add(mi);
		CallNextMessage();
	}

	private void DestroyCallBack()
	{
		_IsPlay = false;
		CallNextMessage();
	}
}

public class Label_message : LordaVik
{
	UILabel _MyLabel;
	public float _Target;
	public float _Current;
	bool _IsExec = false;
	public System.Action _DestroyCallBack;

	public bool _Stand = true;
	public float _Spd = 100;

	void OnEnable()
	{
		StartCoroutine(Timer());
	}

	void destroy()
	{
		_IsExec = false;
		Destroy(this.gameObject);
		_DestroyCallBack();
	}

	IEnumerator Timer()
	{
		while(true){
			if (!_IsExec) {
				yield return null;
				continue;
			}

			if (_Stand) {
				if (_Target > _Current) {
					// Speed is in degrees per second: at the default of 100, the 90-degree turn
					// takes about 0.9 seconds.
					_Current += Time.deltaTime * _Spd;
				} else {
					_IsExec = false;
					// Clearing the run flag first keeps this branch from scheduling the 4-second
					// wait more than once.
					this.WaitThenCallbackRoutine (4f, SetDisable);
				}
			} else {
				if (_Target < _Current) {
					_Current -= Time.deltaTime * _Spd;
				} else {
					destroy();
				}
			}

			transform.rotation = Quaternion.Euler(_Current, 0f, 0f);
			yield return null;
		}
	}

	public void SetStand(bool stand)
	{
		_IsExec = true;
		_Stand = stand;
		if (_Stand) {
			_Target = 0;
			_Current = -90f;
			transform.rotation = Quaternion.Euler(-90f, 0f, 0f);
		} else {
			_Target = -90f;
			_Current = 0;
			transform.rotation = Quaternion.Euler(0f, 0f, 0f);
		}
	}

	public void SetText(string txt)
	{
		if (_MyLabel == null) {
			_MyLabel = transform.GetComponent<UILabel>();
		}
		_MyLabel.text = txt;
	}

	public void SetColoer(Color c)
	{
		if (_MyLabel == null) {
			_MyLabel = transform.GetComponent<UILabel>();
		}
		_MyLabel.color = c;
	}

	public void SetSpeed(float spd)
	{
		_Spd = spd;
	}

	void SetDisable()
	{
		SetStand(false);
	}
}
