/*
 * Serializable record type that adds no members to BaseTUserRewardExchanged.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserRewardExchanged : BaseTUserRewardExchanged
{
}
