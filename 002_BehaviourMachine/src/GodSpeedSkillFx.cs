/*
 * Adds nothing of its own; all behaviour comes from BaseSkillFx.
 */
using UnityEngine;

public class GodSpeedSkillFx : BaseSkillFx
{
}
