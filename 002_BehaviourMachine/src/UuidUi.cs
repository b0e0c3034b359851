/*
 * One row of the uuid list, bound to the PlayerPrefs slot baseKey_<_Id>. On Start a stored value
 * is shown read-only with a start button; an empty slot shows a prompt with get and add buttons.
 * Start reuses an id through UuIdManager.StartGame. Get sets the manager's uuid and registers
 * through DeviceEntry. Add and delete forward to the manager, which edits the list and its stored
 * slots.
 */
using UnityEngine;
using System;

public class UuidUi : MonoBehaviour
{

	const string INPUT_MESSAGE = "UUIDを入力してください。入力しない場合は自動生成されます。";
	public UIInput _UIInput;
	public UIButton _UIButtonStart;
	public UIButton _UIButtonGet;
	public UIButton _UIButtonDelete;
	public UIButton _UIButtonAdd;
	public GameObject _GoStartRoot;
	public int _Id;

	string key {
		get
		{
			// For example, a develop build with _Id 2 gives "uuid_dev_2".
			return UuIdManager.baseKey + "_" + _Id.ToString();
		}
	}

	// Use this for initialization
	void Start ()
	{
		// Instantiated rows carry a "(Clone)" suffix, which is removed here.
		name = name.Replace ("(Clone)", string.Empty);
		transform.localScale = Vector3.one;
		if (PlayerPrefs.HasKey (key)) {
			_UIInput.value = PlayerPrefs.GetString (key);
			_UIInput.UpdateLabel ();
			_UIInput.enabled = false;
			_GoStartRoot.gameObject.SetActive (true);
			_UIButtonAdd.gameObject.SetActive (false);
			_UIButtonGet.gameObject.SetActive (false);
			_UIButtonStart.gameObject.SetActive (true);
		} else {
			_UIInput.value = INPUT_MESSAGE;
			_UIInput.UpdateLabel ();
			_UIInput.enabled = true;
			_GoStartRoot.gameObject.SetActive (false);
			_UIButtonAdd.gameObject.SetActive (true);
			_UIButtonGet.gameObject.SetActive (true);
			_UIButtonStart.gameObject.SetActive (false);
		}
	}

	public void OnClickStart ()
	{
		// This row's text is used only when the manager has no uuid yet; otherwise the manager's
		// own value, possibly the slot 0 fallback, is started.
		if (string.IsNullOrEmpty (UuIdManager.instance.uuid)) {
			UuIdManager.instance.uuid = _UIInput.value;
		}
		UuIdManager.instance._GoUuidUiRoot.SetActive (false);
		UuIdManager.StartGame ();
	}

	public void OnClickGet ()
	{
		UuIdManager.instance._GoUuidUiRoot.SetActive (false);
		// The prompt still being in the field means nothing was typed, so a new Guid string is
		// generated.
		if (_UIInput.value == INPUT_MESSAGE) {
			UuIdManager.instance.uuid = System.Guid.NewGuid ().ToString ();
		} else {
			UuIdManager.instance.uuid = _UIInput.value;
		}
		UuIdManager.DeviceEntry ();
	}

	public void OnClickAdd ()
	{
		_UIButtonDelete.gameObject.SetActive (false);
		_UIButtonAdd.gameObject.SetActive (false);
		_GoStartRoot.SetActive (true);
		_UIInput.value = INPUT_MESSAGE;
		// Hides this row's add and delete buttons, then the manager instantiates the next row.
		UuIdManager.instance.OnClickAdd ();
	}

	public void OnClickDelete ()
	{
		UuIdManager.instance.OnClickDelete (_Id);
	}
}
