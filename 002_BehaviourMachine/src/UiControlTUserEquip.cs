/*
 * Holds the TUserEquip that child UiControlLabelTUserEquip labels read.
 */
using UnityEngine;

public class UiControlTUserEquip : UiControlBase
{
	public TUserEquip _TUserEquip;

}
