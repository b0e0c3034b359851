/*
 * Serializable title row; all data lives in BaseMTitle.
 */
using System;
using UnityEngine;

[Serializable]
public class MTitle : BaseMTitle
{
    public MTitle()
    {
    }
}
