/// <summary>
/// Attack target filters numbered from zero: all targets, ground only, or jump only.
/// </summary>
[UnityEngine.SerializeField]
public enum AtkTargetType {
 ALL = 0,
 GROUND_ONLY = 1,
 JUMP_ONLY = 2,
}
