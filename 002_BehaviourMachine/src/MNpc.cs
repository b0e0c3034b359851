using System;
using Master;

[Serializable]
public class MNpc : BaseMNpc
{
}
