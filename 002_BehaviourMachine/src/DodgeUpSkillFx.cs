/// <summary>
/// 俊敏な指輪スキルのスキルエフェクト
/// </summary>
public class DodgeUpSkillFx : IconSkillFx { }
