/*
 * Serializable record type that only adds a public parameterless constructor to the base type.
 */
using System;

[System.Serializable]
public class TEventUserLogin : BaseTEventUserLogin
{
	public TEventUserLogin(){}
}
