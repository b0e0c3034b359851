/// <summary>
/// Nine build kinds numbered from zero: develop0–3, stage0–3 at four to seven, then release at
/// eight.
/// </summary>
public enum BuildType {
 develop0 = 0,
 develop1 = 1,
 develop2 = 2,
 develop3 = 3,
 stage0 = 4,
 stage1 = 5,
 stage2 = 6,
 stage3 = 7,
 release = 8,
}
