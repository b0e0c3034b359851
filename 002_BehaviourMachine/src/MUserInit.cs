/*
 * Serializable initial-value row that adds a public comment string to its base.
 */
using System;
using UnityEngine;

/// <summary>
/// ユーザーデータ初期値
/// </summary>
[Serializable]
public class MUserInit : BaseMUserInit
{
	public string comment ;

	public MUserInit()
	{
	}
}
