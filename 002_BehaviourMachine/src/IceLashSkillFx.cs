using UnityEngine;

/// <summary>
/// アイスラッシュスキルのスキルエフェクト
/// </summary>
public class IceLashSkillFx : BaseSkillFx
{
	/// <summary>武器</summary>
	public LinkTransform _LinkTransform;

	protected override void Awake()
	{
		base.Awake();
		// The weapon hit group starts switched off and only hits once something turns it on.
		_WeaponCollGroup.gameObject.SetActive(false);
	}

	/// <summary>スキルエフェクトを初期化する</summary>
	/// <param name="player">プレイヤーのキャラクター</param>
	/// <param name="skillId">スキル ID</param>
	/// <param name="slot_no">スキルスロット</param>
	/// <param name="lv">スキルレベル</param>
	public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
	{
		base.Init(player, skillId, slot_no, lv);
		// The weapon effect follows the weapon tip, not the hand.
		_LinkTransform._TraTarget = player._weaponTop;
	}
}
