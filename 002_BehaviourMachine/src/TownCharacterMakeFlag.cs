/*
 * Sets UICharacterMake's static TOWN_CHARAMAKE_OPEN_FLAG to true when SetTrueCharacterMakeFlag
 * runs.
 */
using UnityEngine;

public class TownCharacterMakeFlag : MonoBehaviour
{
	public void SetTrueCharacterMakeFlag ()
	{
		UICharacterMake.TOWN_CHARAMAKE_OPEN_FLAG = true;
	}
}
