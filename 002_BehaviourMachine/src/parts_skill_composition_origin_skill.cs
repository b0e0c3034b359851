/// <summary>
/// Holds the base side of the compositing panel, looking up its icon, bracket and name-label
/// sub-parts by object name in AwakeRun.
/// </summary>
public class parts_skill_composition_origin_skill : UIParts2 
{
	public parts_common_label _PartsCommonLabelBase;
	public parts_skill_icon _PartsSkillIconBase;
	public parts_bracket _PartsBracketBase;

	protected override void AwakeRun()
	{
		base.AwakeRun();

		_PartsSkillIconBase = GetParts<parts_skill_icon>("parts_skill_icon_base");
		_PartsBracketBase = GetParts<parts_bracket>("parts_bracket_base");
		_PartsCommonLabelBase = GetParts<parts_common_label>("parts_common_label_base");
	}
}
