/*
 * Serializable stamina record that adds an updated_at string to its base.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserEventStamina : BaseTUserEventStamina
{
	public string updated_at;
}
