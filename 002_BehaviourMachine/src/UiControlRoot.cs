/*
 * On awake, indexes each UiControlBase on this object and its active children by object name, into
 * a serializable list and a lookup dictionary that are rebuilt each time.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class UiControlKey
{
	public string _Key;
	public UiControlBase _UiControlBase;
}

public class UiControlRoot : ExecInEdit
{
	public List<UiControlKey> _UiControlList;
	public Dictionary<string,UiControlBase> _UiControlBaseDic;

	protected override void AwakeBoth()
	{
		_UiControlList = new List<UiControlKey>();
		_UiControlBaseDic = new Dictionary<string, UiControlBase>();

		var findBases = new List<UiControlBase>();

		findBases.AddRange(GetComponentsInChildren<UiControlBase>());

		foreach(var uiControlBase in findBases)
		{
			UiControlKey newKey = new UiControlKey();
			newKey._Key = uiControlBase.name;
			newKey._UiControlBase = uiControlBase;

			_UiControlList.Add(newKey);
			// Dictionary.Add throws on a repeated name, so control object names under one root
			// must be unique.
			_UiControlBaseDic.Add(uiControlBase.name,uiControlBase);
		}


	}
}
