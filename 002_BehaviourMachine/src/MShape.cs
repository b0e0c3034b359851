using System;
using Master;

[Serializable]
public class MShape : BaseMShape
{
}
