/*
 * Uses BaseSkillFx behaviour with nothing added or changed.
 */
using UnityEngine;

public class BubbleFallSkillFx : BaseSkillFx {

}
