/*
 * Serializable subclass of BaseMMaterialType that declares no members of its own.
 */
using System;

[Serializable]
public class MMaterialType : BaseMMaterialType
{
}
