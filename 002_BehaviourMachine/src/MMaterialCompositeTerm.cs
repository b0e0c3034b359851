/*
 * Serializable subclass of BaseMMaterialCompositeTerm that declares no members of its own.
 */
using System;

[Serializable]
public class MMaterialCompositeTerm : BaseMMaterialCompositeTerm
{

}
