/*
 * Shared base for the tutorial commands below; its OnPauge override only passes the call through
 * to the base command.
 */
using UnityEngine;

public class TutorialCommandCompornent : CommandCompornent
{
	public override void OnPauge()
	{
		base.OnPauge();
	}
}
