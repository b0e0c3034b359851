using System;
using Master;

[Serializable]
public class MNovelTrigger : BaseMNovelTrigger
{
}
