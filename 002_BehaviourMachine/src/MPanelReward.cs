/*
 * Serializable subclass of BaseMPanelReward that declares no members of its own.
 */
using System;

[Serializable]
public class MPanelReward : BaseMPanelReward
{
}
