/// <summary>
/// Where Panel_Tutorial._WindowPos anchors a guide: the centre, the left or right screen edge, or
/// one of the battle buttons.
/// </summary>
public enum TUTORIAL_PANEL_POSITIONTYPE
{
	CENTER,
	LEFT,
	RIGHT,
	MAIN_ATTACK,
	SUB_ATTACK,
	SKILL_ATTACK,
}
