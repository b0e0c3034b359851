/// <summary>
/// Values start at 101 and come in pairs: odd values are atk, even are def, e.g. 101/102 is burn.
/// </summary>
public enum BadStatusSkillType {
 none = 0,
 burn_atk = 101, // プレイヤー用状態異常スキル 攻撃
 burn_def = 102, // プレイヤー用状態異常スキル 防御
 freezing_atk = 103, // プレイヤー用状態異常スキル 攻撃
 freezing_def = 104, // プレイヤー用状態異常スキル 防御
 electrification_atk = 105, // プレイヤー用状態異常スキル 攻撃
 electrification_def = 106, // プレイヤー用状態異常スキル 防御
 poison_atk = 107, // プレイヤー用状態異常スキル 攻撃
 poison_def = 108, // プレイヤー用状態異常スキル 防御
 paralysis_atk = 109, // プレイヤー用状態異常スキル 攻撃
 paralysis_def = 110, // プレイヤー用状態異常スキル 防御
 slow_atk = 111, // プレイヤー用状態異常スキル 攻撃
 slow_def = 112, // プレイヤー用状態異常スキル 防御
 confusion_atk = 113, // プレイヤー用状態異常スキル 攻撃
 confusion_def = 114, // プレイヤー用状態異常スキル 防御
 sleep_atk = 115, // プレイヤー用状態異常スキル 攻撃
 sleep_def = 116, // プレイヤー用状態異常スキル 防御
}
