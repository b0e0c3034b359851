/*
 * Skill effect that adds nothing to its BaseSkillFx behaviour.
 */
using UnityEngine;

public class IkkikaseiSkillFx : BaseSkillFx {

}
