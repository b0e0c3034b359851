using System;
using Master;

[Serializable]
public class MSmithInvestMaterial : BaseMSmithInvestMaterial
{
}
