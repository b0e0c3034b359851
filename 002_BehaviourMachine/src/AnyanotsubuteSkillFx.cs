/*
 * Uses the common arm aura parent behaviour with nothing changed.
 */
using UnityEngine;

public class AnyanotsubuteSkillFx : ArmAuraCommonSkillFx {
}
