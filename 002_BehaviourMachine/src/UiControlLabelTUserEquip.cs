/*
 * Base for labels that read the TUserEquip held by a UiControlTUserEquip on the parent, which is
 * looked up in AwakeEdit.
 */
using UnityEngine;

public class UiControlLabelTUserEquip : UiControlLabelInt
{
	UiControlTUserEquip _UiControlTUserEquip;
	protected TUserEquip tUserEquip
	{
		get
		{
			return _UiControlTUserEquip._TUserEquip;
		}
	}

	protected override void AwakeEdit()
	{
		_UiControlTUserEquip = transform.parent.GetComponent<UiControlTUserEquip>();
	}
}
