/*
 * Serializable subclass of BaseMPanelSet that declares no members of its own.
 */
using System;

[Serializable]
public class MPanelSet : BaseMPanelSet
{
}
