using System;
using Master;

[Serializable]
public class MSmithEmploy : BaseMSmithEmploy
{
}
