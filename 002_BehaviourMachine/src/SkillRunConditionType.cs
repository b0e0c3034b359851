/// <summary>
/// When a skill runs; m_skill main_condition_type / sub_condition_type hold these numbers.
/// </summary>
public enum SkillRunConditionType
{
	none = 0,
	on_button = 1,            // ボタン押下
	battle_start = 2,         // バトル開始
	on_player_join = 3,       // プレイヤー参加
	on_collision = 4,         // 接触
	on_hit = 5,               // 攻撃ヒット
	on_damage = 6,            // 被ダメージ
	hp_range = 7,             // HP範囲
	combo_range = 8,          // コンボ数範囲
	kill_cnt_range = 9,       // 撃破数範囲
	time_range = 10,          // 経過時間範囲
	on_down = 11,             // ダウン時
	while_down = 12,          // ダウン中
	on_finish_attack = 13,    // フィニッシュ攻撃時
	while_finish_attack = 14, // フィニッシュ攻撃中
	on_dead = 15,             // 死亡時
	on_charge = 16,           // チャージ
}
