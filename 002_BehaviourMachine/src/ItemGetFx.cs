/*
 * A pickup effect that runs a stored callback once when it is disabled. Calling Show again before
 * that replaces the callback.
 */
using UnityEngine;

public class ItemGetFx : LordaVik
{
	System.Action _endAction;

	public void Show(System.Action endAction)
	{
		gameObject.SetActive(true);
		_endAction = endAction;
	}

	void OnDisable()
	{
		if(_endAction != null)
		{
			_endAction();
			_endAction = null;//リセット
		}
	}
}
