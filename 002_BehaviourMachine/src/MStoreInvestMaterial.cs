using System;
using Master;

[Serializable]
public class MStoreInvestMaterial : BaseMStoreInvestMaterial
{
}
