/*
 * Serializable friend record that adds a name string to its base.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserFriend : BaseTUserFriend
{
	public string name;
}
