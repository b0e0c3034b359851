/*
 * Adds one public integer field, reward_boxed, to the BaseMPanel record.
 */
using System;

[Serializable]
public class MPanel : BaseMPanel
{
	public int reward_boxed;
}
