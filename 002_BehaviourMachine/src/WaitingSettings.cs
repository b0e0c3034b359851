/*
 * Serializable tuning for idle waiting: speed factor, idle chance and check-time range.
 */
using UnityEngine;

[System.Serializable]
public class WaitingSettings
{
    public float speedFactor = 1f;    //待機時間倍速
	public float idlePercent = 40f;    //待機発生確率
	public float idleTimeMin = 2.8f;    //待機判定の最小時間
	public float idleTimeMax = 3.2f;    //待機判定の最大時間
}
