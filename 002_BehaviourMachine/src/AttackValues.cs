/*
 * Bundles the numbers one hit carries into damage calculation: attack, magic power, multipliers,
 * element, and the defence-ignore flags. Three constructors fill every field for three kinds of
 * hit: a normal or skill hit with a target body factor, a fixed-damage hit, and a missile hit.
 * Each constructor sets the fields it does not take to fixed defaults, and only the missile one
 * sets is_missile_attack.
 */
using System;
using UnityEngine;

// 攻撃モーション情報
[System.Serializable]
public struct AttackValues
{
	public float		atk;								// 攻撃力
	public float		spell_atk;							// 魔力
	public float		motion_factor;						// 攻撃モーションのダメージ倍率
	public float 		target_body_factor;					// 相手の body_factor

	// 属性攻撃
	public SkillElementType		element_typ;				// 属性攻撃タイプ
	public Element				element;					// 属性
	public float				fixed_damage;				// 属性付与の固定ダメージ

	public float				missile_factor;				// 飛翔体倍率 ※未来永劫、読み込み時は -1（これでテーブルは0でも一応強制的に1になる）
	public float				gauge_factor;				// ゲージ増加量

	public bool					is_missile_attack;			// 飛翔体攻撃か？（飛翔体攻撃は Attack 1 発で決まる。しかし物理攻撃なら連続ヒットする）

	public bool					phy_def_ignore;				// 物理防御無視
	public bool					mag_def_ignore;				// 魔法防御無視

	public bool					is_player;					// プレイヤーキャラのスキル攻撃か？

	// 通常攻撃、スキル攻撃用
	public AttackValues(float _atk, float _spell_atk, float _motion_factor, float _body_factor, SkillElementType _element_type, Element _element,bool _is_player)
	{
		atk					= _atk;
		spell_atk			= _spell_atk;
		motion_factor		= _motion_factor;
		target_body_factor	= _body_factor;
		element_typ			= _element_type;
		element				= _element;
		fixed_damage 		= 0.0f;
		// Both non-missile constructors leave missile_factor at -1 and gauge_factor at 1 here;
		// only the missile constructor takes a real missile_factor.
		missile_factor		= -1;
		gauge_factor		= 1;

		is_missile_attack	= false;

		phy_def_ignore 		= false;
		mag_def_ignore 		= false;

		is_player			= _is_player;
	}

	// 固定ダメージ用
	public AttackValues(float _atk, float _spell_atk, float _motion_factor, SkillElementType _element_type, Element _element, float _fixed_damage, float _gauge_factor, bool _is_player)
	{
		atk					= _atk;
		spell_atk			= _spell_atk;
		motion_factor		= _motion_factor;
		// Fixed-damage hits take no body factor argument, so it is pinned at 1.
		target_body_factor	= 1.0f;
		element_typ			= _element_type;
		element				= _element;
		fixed_damage 		= _fixed_damage;
		missile_factor		= -1;
		gauge_factor		= _gauge_factor;

		is_missile_attack	= false;

		phy_def_ignore 		= false;
		mag_def_ignore 		= false;

		is_player			= _is_player;
	}

	// 飛翔体用
	public AttackValues(float _atk, float _spell_atk, SkillElementType _element_type, Element _element, float _fixed_damage, float _missile_factor, float _gauge_factor, bool _is_player)
	{
		atk					= _atk;
		spell_atk			= _spell_atk;
		// Motion and body factors are both 1 here, which leaves missile_factor as the hit's own
		// multiplier.
		motion_factor		= 1.0f;
		target_body_factor	= 1.0f;
		element_typ			= _element_type;
		element				= _element;
		fixed_damage 		= _fixed_damage;
		missile_factor		= _missile_factor;
		gauge_factor		= _gauge_factor;

		is_missile_attack	= true;

		phy_def_ignore 		= false;		// 今のところ必要ないので・・・
		mag_def_ignore 		= false;

		is_player			= _is_player;
	}
}
