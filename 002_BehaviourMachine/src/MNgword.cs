using System;
using Master;

[Serializable]
public class MNgword : BaseMNgword
{
}
