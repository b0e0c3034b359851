using System;
using Master;

[Serializable]
public class MSmith : BaseMSmith
{
}
