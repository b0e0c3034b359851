/*
 * Serializable record type that adds only a public parameterless constructor to the base class.
 */
using System;

[System.Serializable]
public class TUserAchievement : BaseTUserAchievement
{
	public TUserAchievement(){}
}
