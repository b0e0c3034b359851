using System;
using Master;

[Serializable]
public class MMaterialCompositeTerm : BaseMMaterialCompositeTerm
{

}
