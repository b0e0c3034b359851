/*
 * Serializable subclass of BaseMExerciseSpeech that declares no members of its own.
 */
using System;

[Serializable]
public class MExerciseSpeech : BaseMExerciseSpeech
{
}
