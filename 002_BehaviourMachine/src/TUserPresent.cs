/*
 * Serializable present record that adds updated_at and a getFlag field, which starts true.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserPresent : BaseTUserPresent
{
	public string updated_at;
	public bool getFlag = true;
}
