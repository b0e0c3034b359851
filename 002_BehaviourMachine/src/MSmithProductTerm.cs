using System;
using Master;

[Serializable]
public class MSmithProductTerm : BaseMSmithProductTerm
{
}
