/*
 * Adds nothing to ArmAuraCommonChildSkillFx; StockSlashSkillFx uses it as its aura.
 */
using UnityEngine;

public class StockSlashChildAuraSkillFx : ArmAuraCommonChildSkillFx
{
}
