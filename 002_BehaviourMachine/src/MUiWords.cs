/*
 * Serializable UI-word row; all data lives in BaseMUiWords.
 */
using System;
using UnityEngine;

[Serializable]
public class MUiWords : BaseMUiWords
{
    public MUiWords()
    {
    }
}
