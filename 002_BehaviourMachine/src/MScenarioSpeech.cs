/*
 * Serializable subclass of BaseMScenarioSpeech that declares no members of its own.
 */
using System;

[Serializable]
public class MScenarioSpeech : BaseMScenarioSpeech
{
}
