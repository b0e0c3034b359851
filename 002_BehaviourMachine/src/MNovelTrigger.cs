/*
 * Serializable subclass of BaseMNovelTrigger that declares no members of its own.
 */
using System;

[Serializable]
public class MNovelTrigger : BaseMNovelTrigger
{
}
