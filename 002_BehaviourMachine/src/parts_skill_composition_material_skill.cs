/// <summary>
/// Holds the material side of the compositing panel, looking up its icon, gold-cost, name-label and
/// bracket sub-parts by object name in AwakeRun so the left panel can drive them.
/// </summary>
public class parts_skill_composition_material_skill : UIParts2 
{
	public parts_skill_icon _PartsSkillIconMaterial;
	public parts_gold _PartsGold;
	public parts_common_label _PartsCommonLabelMaterial;
	public parts_bracket _PartsBracketMaterial;

	protected override void AwakeRun()
	{
		base.AwakeRun();

		_PartsSkillIconMaterial = GetParts<parts_skill_icon>("parts_skill_icon_material");
		_PartsGold = GetParts<parts_gold>("parts_gold");
		_PartsBracketMaterial = GetParts<parts_bracket>("parts_bracket_material");
		_PartsCommonLabelMaterial = GetParts<parts_common_label>("parts_common_label_material");
	}
}
