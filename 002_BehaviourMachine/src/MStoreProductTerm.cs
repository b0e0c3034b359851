using System;
using Master;

[Serializable]
public class MStoreProductTerm : BaseMStoreProductTerm
{
}
