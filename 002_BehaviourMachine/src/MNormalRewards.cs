using System;
using Master;

[Serializable]
public class MNormalRewards : BaseMNormalRewards
{
}
