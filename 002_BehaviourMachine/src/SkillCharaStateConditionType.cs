/// <summary>
/// Character state a skill effect needs; m_skill main/sub_state_condition packs these numbers two
/// digits each (0 is no condition).
/// </summary>
public enum SkillCharaStateConditionType
{
	none = 0,
	bad_status = 1,          // 状態異常中
	current_weapon = 2,      // 使用中の武器
	current_protector = 3,   // 装備中の防具
	down = 4,                // ダウン中
	finish_attack = 5,       // フィニッシュ攻撃
	skill_attack = 6,        // スキル攻撃
	attached_equip_only = 7, // 付けた装備でのみ
	no_attacked = 8,         // 被弾なし
	attack_charging = 9,     // チャージ中
	charged_attack = 10,     // チャージ攻撃
	enemy_breed = 11,        // 敵の種族
}
