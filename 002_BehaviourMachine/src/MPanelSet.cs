using System;
using Master;

[Serializable]
public class MPanelSet : BaseMPanelSet
{
}
