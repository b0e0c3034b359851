using System;
using Master;

[Serializable]
public class MMaterialType : BaseMMaterialType
{
}
