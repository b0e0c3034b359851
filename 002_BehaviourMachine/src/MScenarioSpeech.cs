using System;
using Master;

[Serializable]
public class MScenarioSpeech : BaseMScenarioSpeech
{
}
