/*
 * Coordinates the zone-select screen: zone button clicks are forwarded here as named events to a
 * StateMachine on this object, the visit panel highlights each zone whose button is enabled, and
 * the player marker is moved to a zone's local position.
 */
using UnityEngine;

/// <summary>
/// エリア選択画面
/// </summary>
public class ZoneManager : SingletonMonoBehaviour<ZoneManager>
{
	public ZoneSelect[] zoneSelects;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// 全エリアのアクティブ状態を切り替える
	/// </summary>
	void setActiveAllZone(bool enable)
	{
		foreach (ZoneSelect zone in zoneSelects)
		{
			zone.SetActiveButton(enable);
		}
	}
	
	// エリア訪問画面表示・非表示
	public void visitPanel(bool enable)
	{
		if (enable)
		{
			foreach (ZoneSelect zone in zoneSelects)
			{
				// A zone's highlight follows whether its button is enabled.
				zone.setOverRayActive(zone.GetActiveButton());	// BOSS場所エリア
			}
		}
		else
		{
			foreach (ZoneSelect zone in zoneSelects)
			{
				zone.setOverRayActive(false);
			}
		}
	}

	// ステートマシン
	public void SendEvent(string eventName)
	{
		// Looked up on each call; without a StateMachine the event is dropped.
		BehaviourMachine.StateMachine statemachine = GetComponent<BehaviourMachine.StateMachine>();
		if (statemachine)
		{
			statemachine.SendEvent(eventName);
		}
	}

	// ステージ判定
	public void SendEventStage(string eventName)
	{
	}
	
	public void PlayerMove(GameObject zoneObject)
	{
		ZonePanel.instance.setPlayerMarker(zoneObject.transform.localPosition);
	}
}
