/*
 * Serializable subclass of BaseMNgword that declares no members of its own.
 */
using System;

[Serializable]
public class MNgword : BaseMNgword
{
}
