/*
 * Holds the transforms under which Panel_GachaFx places its single and multiple result icons.
 */
using UnityEngine;

public class Panel_Gacha_charge_fx : LordaVik
{
	public Transform _CardRoot;
	public Transform _CardMultiRoot;

}
