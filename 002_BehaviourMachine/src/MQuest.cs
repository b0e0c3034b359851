/*
 * Serializable subclass of BaseMQuest that declares no members of its own.
 */
using System;

[Serializable]
public class MQuest : BaseMQuest {}
