/*
 * Controls a set of child lance effects plus a weapon-equip effect. Init passes the same skill
 * parameters to every child lance and attaches the equip effect to the weapon hand.
 * StartLanceAttack turns the lances on one after another. A state transition with a specific event
 * ID turns them off again, and OnDestroy destroys them along with this effect.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 悪魔の幻槍スキルのスキルエフェクト
/// </summary>
public class DevilLanceSkillFx : BaseSkillFx
{
    /// <summary>槍演出コンポーネント</summary>
	public DevilLanceChildSkillFx[] _AttackLances;
	/// <summary>武器装備エフェクト</summary>
	public LinkTransform _EquipFxLink;

	/// <summary>スキルエフェクトを初期化する</summary>
	/// <param name="player">プレイヤーのキャラクター</param>
	/// <param name="skillId">スキル ID</param>
	/// <param name="slot_no">スキルスロット</param>
	/// <param name="lv">スキルレベル</param>
	public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
	{
		base.Init(player, skillId, slot_no, lv);
        // Each child lance is initialized with this skill's player, ID, slot and level.
        foreach (DevilLanceChildSkillFx childFx in _AttackLances)
        {
            childFx.Init(player, skillId, slot_no, lv);
        }
		// Makes the equip effect follow the player's weapon-hand transform.
		_EquipFxLink._TraTarget = player._weaponHand;
	}

	/// <summary>武器を表示する</summary>
	public void ShowWeapon()
	{
		_Player.ShowWeapon();
	}

	/// <summary>武器を非表示にする</summary>
	public void HideWeapon()
	{
		_Player.HideWeapon();
	}

	/// <summary>打撃エフェクトを開始する</summary>
    public void StartLanceAttack()
    {
        // The coroutine runs on the player's component, so deactivating this effect object does
        // not stop the staggered activation.
        _Player.StartCoroutine(StartLanceAttackRoutine());
    }

	/// <summary>エフェクトを開始するコルーチン</summary>
    private IEnumerator StartLanceAttackRoutine()
    {
        // Lances are enabled in array order, 0.2 s apart. With four lances, the last one appears
        // at about 0.6 s.
        foreach (DevilLanceChildSkillFx lancexFx in _AttackLances)
        {
            lancexFx.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.2f);
        }
    }

	/// <summary>
	/// 遷移の前の処理
	/// </summary>
	/// <param name="transition">取り扱う遷移情報</param>
	protected override void OnAnyStateTransition(BehaviourMachine.StateTransition transition)
	{
		base.OnAnyStateTransition(transition);
		// Only this transition event ID hides the lances. Every other transition just runs the
		// base handling.
		if (transition.eventID == -2104700841)
        {
            foreach (DevilLanceChildSkillFx lancexFx in _AttackLances)
            {
                // Skips lances whose GameObject Unity already reports as destroyed.
                if (lancexFx.gameObject != null)
                {
                    lancexFx.gameObject.SetActive(false);
                }
            }
        }
    }

    protected override void OnDestroy()
    {
        // The child lance objects are destroyed explicitly when this effect is destroyed.
        foreach (DevilLanceChildSkillFx lancexFx in _AttackLances)
        {
            if (lancexFx.gameObject != null)
            {
                Destroy(lancexFx.gameObject);
            }
        }
    }
}
