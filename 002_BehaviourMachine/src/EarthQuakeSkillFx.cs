/*
 * Adds nothing to BaseSkillFx, so all of its behaviour comes from the base class.
 */
using UnityEngine;

public class EarthQuakeSkillFx : BaseSkillFx
{
}
