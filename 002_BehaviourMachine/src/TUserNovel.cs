/*
 * Serializable record type that adds no members to BaseTUserNovel.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TUserNovel : BaseTUserNovel
{
}
