/*
 * Serializable subclass of BaseMGachaSecondRandView that declares no members of its own.
 */
using System;

[Serializable]
public class MGachaSecondRandView : BaseMGachaSecondRandView
{
}
