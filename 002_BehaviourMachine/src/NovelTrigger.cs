/// <summary>
/// What starts a town novel (m_novel_trigger.novel_trigger), from 1.
/// </summary>
public enum NovelTrigger
{
	questCleared = 1,
	exploreingName,
	buttleCleared,
	getPanelSet,
	panelSetGet,
	panelComplete,
}
