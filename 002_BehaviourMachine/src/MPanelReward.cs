using System;
using Master;

[Serializable]
public class MPanelReward : BaseMPanelReward
{
}
