/*
 * Wraps one equipment record with lookups into master data and the global user tables. Position
 * and weapon category are read from the leading digits of equip_id. Battle stats combine master
 * stats at the current exp with powerup bonuses, plus a weapon-skill correction in battle scenes.
 * Skill slots come from the user slot table when id is positive and from master defaults
 * otherwise; with _Mine set they are rebuilt on every call, while the Cached getters reuse their
 * first result. Repair progress counts minutes since repaired_at, and Equip and EquipLv are looked
 * up lazily and then kept.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

[System.Serializable]
public class TUserEquip : BaseTUserEquip
{
	/// <summary>
	/// Fixed ids for placeholder entries that stand in for an empty sub, head or body slot;
	/// IsEmptyId and the three empty factories use them.
	/// </summary>
	public enum eEmptyId
	{
		SUB = 10000000,
		HEAD = 20000000,
		BODY = 30000000
	}

	public bool isEmptyId { get { return IsEmptyId (equip_id); } }
	/// <summary>
	/// True only for the three placeholder ids, e.g. IsEmptyId(20000000) is true while IsEmptyId(0)
	/// and any real equipment id are false.
	/// </summary>
	public static bool IsEmptyId (int aEquipId)
	{
		// 0:何も無し, 1:サブ空枠, 2:ヘッド空枠, 3:ボディ空枠
		if (aEquipId == (int)eEmptyId.SUB || aEquipId == (int)eEmptyId.HEAD || aEquipId == (int)eEmptyId.BODY) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Each access builds a new placeholder instance, so callers get separate objects rather than
	/// one shared one.
	/// </summary>
	public static TUserEquip emptySub {
		get {
			return new TUserEquip () {
				equip_id = (int)eEmptyId.SUB
			};
		}
	}
	public static TUserEquip emptyHead {
		get {
			return new TUserEquip () {
				equip_id = (int)eEmptyId.HEAD
			};
		}
	}
	public static TUserEquip emptyBody {
		get {
			return new TUserEquip () {
				equip_id = (int)eEmptyId.BODY
			};
		}
	}

	// 装備したかどうか(装備解除後も一度装備してれば true になる)
	public bool isEquipped {
		get {
			if (position_id >= 1) {
				return true;
			}
			return false;
		}
	}

	// 装備表示する際の並び順
	// 0:未装備, 1:武器, 2:胴防具, 3:頭防具
	// 装備解除した防具は、対応する同一装備より上に配置される
	public int orderdPosition {
		// Higher positions give lower numbers, e.g. position_id 1 gives 14 and 3 gives 12, while
		// any position of 0 or less gives 0.
		get { return position_id > 0 ? 15 - position_id : 0; }
	}

	/// <summary>
	/// When true, the slot-list getters rebuild their lists from data on every call; when false
	/// they return whatever lists were assigned to the public fields.
	/// </summary>
	public bool _Mine = true;
	/// <summary>
	/// Shared by GetCachedEquipParams and GetEquipParams; the latter overwrites it, so a later
	/// cached read returns the last computed value, including any battle correction.
	/// </summary>
	private BattleParam _EquipParams;
	public List<TUserEquipSlot> _TUserEquipSlotList;

	// リレーオール用 equip.no
	public List<TUserEquipSlot> _TUserEquipSlotListAll;

	// 新しく追加されたもの
	public bool _NewFlag = false;

	/// <summary>
	/// Icon loading forwards to the master equipment record, so Equip must resolve.
	/// </summary>
	public Texture2D LoadIconImage128(bool aChangeGender = false)
	{
		return Equip.LoadIconImage128(aChangeGender);
	}

	public Texture2D LoadIconImage256(bool aChangeGender = false)
	{
		return Equip.LoadIconImage256(aChangeGender);
	}

	public int GetActiveSkillId ()
	{
		// Scans the global slot table for this equipment's slot with active_flag 1 and returns 0
		// when there is none.
		TUserEquipSlot activeEquipSlot = UserDataManagerBase.t_user_equip_slot.FirstOrDefault (s => s.user_equip_id == id && s.active_flag == 1);
		return activeEquipSlot != null ? activeEquipSlot.skill_id : 0;
	}

	/// <summary>
	/// Holds the last skill returned by GetActiveSkill and is reused only while its id matches the
	/// current active skill id.
	/// </summary>
	private MSkill _active_skill_data;
	public MSkill GetActiveSkill ()
	{
		var skill_id = GetActiveSkillId ();
		if (_active_skill_data != null && _active_skill_data.id == skill_id) {
			return _active_skill_data;
		}

		var skill = DatabaseHelper.GetMSkillById (skill_id.ToString ());
		// A looked-up record whose id is not positive counts as no skill; null is returned and
		// nothing is cached.
		if (skill.id > 0) {
			return _active_skill_data = skill;
		}
		return null;
	}

	// 装備ポジションタイプ (装備ポジションとは異なる）
	public EquipPositionType GetEquipPositionType ()
	{
		// Ids starting with 30 are none; otherwise the first digit selects weapon (1), head (2) or
		// body (3), and any other digit gives error. For example, 31000001 is body, while
		// 30000000, the empty body id, is none.
		string idText = equip_id.ToString ();
		if (idText [0] == '3' && idText [1] == '0') {
			return EquipPositionType.none;
		} else {
			switch (idText [0]) {
			case '1':
				return EquipPositionType.weapon;
			case '2':
				return EquipPositionType.head;
			case '3':
				return EquipPositionType.body;
			default:
				return EquipPositionType.error;
			}
		}
	}
	// 武器独自の情報
	public EquipWeaponType GetEquipWeaponType ()
	{
		string idText = equip_id.ToString ();
		// Only weapons have a subtype, chosen by the second digit, e.g. 12000001 gives lance; a
		// second digit outside 1 to 5 gives error.
		if (GetEquipPositionType () != EquipPositionType.weapon) {
			return EquipWeaponType.error;
		}
		switch (idText [1]) {
		case '1':
			return EquipWeaponType.sword;
		case '2':
			return EquipWeaponType.lance;
		case '3':
			return EquipWeaponType.knuckle;
		case '4':
			return EquipWeaponType.hammer;
		case '5':
			return EquipWeaponType.wand;
		default:
			return EquipWeaponType.error;
		}
	}
	//武器固有の情報
	public EquipType GetEquipType()
	{
		// The two-digit prefix is cast directly to EquipType, so that enum is read through these
		// prefixes.
		return (EquipType) GetEquipTypeInt ();
	}
	// 武器固有の情報
	private int _equipTypeInt = 0;
	// 武器固有の情報
	public int GetEquipTypeInt ()
	{
		// 0 doubles as the not-yet-computed marker; the value is the first two digits of equip_id,
		// e.g. 12000001 gives 12, and it is kept for later calls.
		if (0 == _equipTypeInt) {
			_equipTypeInt = int.Parse (equip_id.ToString ().Substring (0, 2));
		}
		return _equipTypeInt;
	}
	public BattleParam GetCachedEquipParams (int addExp = 0)
	{
		// Computed only on the first call while the field is empty; addExp has effect only on that
		// call.
		if (_EquipParams == null) {
			_EquipParams = GetEquipParamsInternal (addExp);
		}
		return _EquipParams;
	}

	public BattleParam GetEquipParams (int addExp = 0)
	{
		// Always recomputes and stores the result in the shared field, which replaces what
		// GetCachedEquipParams returns afterwards.
		_EquipParams = GetEquipParamsInternal (addExp);

		// 戦闘シーンなら技補正も入る
		if (SceneManager._isBattleScene) {
			// The weapon skill is matched by the two-digit type prefix; with no matching row the
			// stats are returned uncorrected.
			var userWeaponSkill = UserDataManagerBase.t_user_weapon_skill.FirstOrDefault (t => t.type == GetEquipTypeInt ());
			if (userWeaponSkill != null) {
				ApplyDeftnessLevel (ref _EquipParams, userWeaponSkill.level);
			}
		}
		return _EquipParams;
	}

	// 簡易的な装備値を summary に反映させる, 装備画面用
	public int BriefValue ()
	{
		BattleParam equip_params = GetCachedEquipParams ();
		// Weapons sum atk and spell_atk, and everything else sums def and spell_def; the total is
		// truncated to int.
		return (int)(GetEquipPositionType () == EquipPositionType.weapon ? equip_params.atk + equip_params.spell_atk : equip_params.def + equip_params.spell_def);
	}

	public TUserEquip ReloadEquipData ()
	{
		// Returns a new instance with default field values; nothing is copied from this one.
		return new TUserEquip ();
	}

	public List<TUserEquipSlot> SetSlotListAll ()
	{
		_TUserEquipSlotListAll = new List<TUserEquipSlot> ();
		// Slots are reference objects, so numbering them 1..n in list order also sets no on the
		// same objects held in _TUserEquipSlotList and, for owned equipment, in the global slot
		// table.
		_TUserEquipSlotListAll.AddRange (GetEquipSlotList ().ToArray ());
		for (int i = 0; i < _TUserEquipSlotListAll.Count; i++) {
			_TUserEquipSlotListAll [i].no = i + 1;
		}
		return _TUserEquipSlotListAll;
	}

	// リレーオール用
	public List<TUserEquipSlot> GetEquipSlotListAll ()
	{
		// When _Mine is false nothing is rebuilt, so the list must have been assigned before this
		// call.
		if (_Mine) {
			SetSlotListAll ();
		}
		return _TUserEquipSlotListAll;
	}

	public bool HasPassiveSlot ()
	{
		foreach (var slot in GetEquipSlotListAll()) {
			// In the town scene only active_flag 2 counts; in every other scene 2 or 3 counts.
			if (SceneManager._isTownScene) {
				// 画面判別用
				if (slot.active_flag == 2) {
					return true;
				}
			} else {
				// 通常使用
				if (slot.active_flag == 2 || slot.active_flag == 3) {
					return true;
				}
			}
		}
		return false;
	}

	public bool HasEmptySlot ()
	{
		foreach (var slot in GetEquipSlotListAll()) {
			// A slot is empty when its Skill lookup yields null, which includes every skill_id of
			// 0 or less.
			if (slot.Skill == null) {
				return true;
			}
		}
		return false;
	}

	public List<SetSkillSlotData> GetSlotDataList ()
	{
		List<SetSkillSlotData> result = new List<SetSkillSlotData> ();
		List<TUserEquipSlot> slot_list_all = GetEquipSlotListAll ();
		for (int i = 0; i < slot_list_all.Count; i++) {
			// Each entry copies the slot's number, skill id and level in list order, after
			// GetEquipSlotListAll has renumbered them when _Mine is set.
			SetSkillSlotData slot_data = new SetSkillSlotData (slot_list_all [i].no, slot_list_all [i].skill_id, slot_list_all [i].lv);
			result.Add (slot_data);
		}
		return result;
	}

	public List<TUserEquipSlot> GetCachedEquipSlotList ()
	{
		// Built once on first use; later calls return the same list unless GetEquipSlotList
		// replaces it.
		if (_TUserEquipSlotList == null) {
			_TUserEquipSlotList = GetEquipSlotListInternal ();
		}
		return _TUserEquipSlotList;
	}

	// UIのスロット作成用
	public List<TUserEquipSlot> GetEquipSlotList ()
	{
		// Rebuilds on every call when _Mine is set and also replaces the list that
		// GetCachedEquipSlotList returns.
		if (_Mine) {
			_TUserEquipSlotList = GetEquipSlotListInternal ();
		}
		return _TUserEquipSlotList;
	}

	// 装備適正の計算に利用するスキルファクター
	public int GetSkillElementFixedVal (SkillElementParamType elementType)
	{
		int total = 0;
		// Sums one element value over the slots that hold a skill: the main effect at the slot
		// level, plus the sub effect when effect_sub_id is positive.
		foreach (var slot in GetEquipSlotListAll()) {
			var skill = slot.Skill;
			if (skill == null) {
				continue;
			}

			// スロットのスキルレベルを加味したものを計算
			var skillEffect = skill.GetMainSkillEffect(slot.lv);
	        total += skillEffect.GetElementVal(elementType);

	        if (skill.effect_sub_id > 0) {
	            var skillEffectSub = skill.GetSubSkillEffect(slot.lv);
	            total += skillEffectSub.GetElementVal(elementType);
	        }
		}
		return total;
	}

	public bool IsRepairing ()
	{
		// Without a repair timestamp the item never counts as repairing.
		if (string.IsNullOrEmpty (repaired_at)) {
			return false;
		}
		var recovery = this.RepairRecoveryNum ();
		var durability = this.Equip.durability;
		// Each elapsed minute adds one point; e.g. master durability 100, current 40 and 30
		// minutes elapsed give 70 < 100, so repair is still running.
		return (this.durability + recovery) < durability;
	}

	public string RepairRemainTime ()
	{
		var durability = this.Equip.durability;
		if (!string.IsNullOrEmpty (repaired_at)) {
			var recovery = RepairRecoveryNum ();
			if ((this.durability + recovery) >= durability) {
				return "0:00";
			}
			// Continuing that example, 100 - 40 - 30 leaves 30, so the result is "30:00".
			int remainingMinutes = durability - this.durability - recovery;
			return remainingMinutes + ":00";
		} else {
			// Without a repair timestamp no recovery is counted, so 100 and 40 give "60:00".
			int remainingMinutes = durability - this.durability;
			return remainingMinutes + ":00";
		}
	}

	public int RepairRecoveryNum ()
	{
		if (string.IsNullOrEmpty (repaired_at)) {
			return 0;
		}
		DateTime now = System.DateTime.Now;
		// repaired_at must match this format exactly or ParseExact throws; elapsed time is
		// measured against the local clock and truncated to whole minutes.
		DateTime repairedAt = System.DateTime.ParseExact (this.repaired_at, "yyyy-MM-dd HH:mm:ss", null);
		return (int)now.Subtract (repairedAt).TotalMinutes;
	}

	public bool IsMaxLv ()
	{
		// The level comes from EquipLv, which is resolved from exp once and then kept.
		return EquipLv.lv >= Equip.max_lv;
	}

	public int GetEvolutionGold ()
	{
		// The cost grows linearly with the master max level, e.g. max_lv 50 costs 5000 gold.
		return Equip.max_lv * 100;
	}

	public bool HasEvolvableGold ()
	{
		return UserDataManagerBase.t_user.gold >= GetEvolutionGold ();
	}

	public bool HasAllEvolutionMaterials ()
	{
		bool result = true;
		MEquipEvolution evolution = Equip.EquipEvolution;
		// Equipment without an evolution record returns false; an evolution whose material list is
		// empty returns true.
		if (evolution != null) {
			IList<MEquipEvolutionMaterial> materials = evolution.GetEquipEvolutionMaterials ();
			foreach (var row in materials) {
				// A material counts as present only when a single user row with that id holds at
				// least the required number; the first missing one ends the loop.
				int count = UserDataManagerBase.t_user_material.Count (ud => ud.material_id == row.material_id && ud.num >= row.num);
				if (count == 0) {
					result = false;
					break;
				}
			}
			return result;
		}
		return false;
	}

	public TUserWeaponSkill GetUserWeaponSkill ()
	{
		// Matched by the two-digit prefix of equip_id; returns null when the player has no row for
		// that type.
		string type = equip_id.ToString ().Substring (0, 2);
		return UserDataManagerBase.t_user_weapon_skill.Where (d => d.type == int.Parse (type)).FirstOrDefault ();
	}

	public MEquip Equip {
		get {
			// A found record is kept; a missing one is logged and looked up again on every later
			// access, because the field stays null.
			if (_equip == null) {
				_equip = DatabaseHelper.GetMEquipById (equip_id.ToString ());
				if (_equip == null) {
					Debug.LogError ("TUserEquip.EquipがNULL equip_id " + equip_id + " は無い");
				}
			}
			return _equip;
		}
	}

	public MEquipPowerupTerm EquipPowerupTerm {
		get {
			// Not cached, so every access queries the database again.
			return DatabaseHelper.GetMEquipPowerupTerm ();
		}
	}

	public MEquipLv EquipLv {
		get {
			// Resolved from the master level pattern and exp on first access, and not refreshed if
			// exp changes later.
			if (_equip_lv == null) {
				_equip_lv = DatabaseHelper.GetMEquipLevelByLVPattern (Equip.lv_pattern, exp, true);
			}
			return _equip_lv;
		}
	}

	public MEquipPowerupGrowth GetEquipPowerUpGrowth (int pattern, int rare, int lv)
	{
		return DatabaseHelper.GetMEquipPowerupGrowth (pattern, rare, lv);
	}

	// 注意 ランダムに結果を返す
	public IDictionary GetEquipPowerUpRand (int term_id, int type)
	{
		return DatabaseHelper.GetEquipPowerUpRand (term_id, type);
	}

	public IList<MEquipResolution> GetEquipResolution ()
	{
		return DatabaseHelper.GetEquipResolution (equip_id);
	}

	public MEquipSkillPassiveFixed GetEquipSkillPassiveFixed (int equip_id, int crystal_id)
	{
		return DatabaseHelper.GetEquipSkillPassiveFixed (equip_id, crystal_id);
	}

	// 装備品の耐久値
	public int GetDurabilityPercentage ()
	{
		if (this.Equip != null) {
			// Current over master durability, scaled and truncated, e.g. 37 of 120 gives 30;
			// without a master record the result is 0.
			float per = (float)this.durability / this.Equip.durability;
			return (int)((per) * 100);
		}
		return 0;
	}

	public float GetDurabilityNormarized ()
	{
		if (this.Equip != null) {
			// The same ratio without scaling, e.g. 37 of 120 gives about 0.308.
			float per = (float)this.durability / this.Equip.durability;
			return (float)(per);
		}
		return 0;
	}

	// 耐久値低下による補正
	public float GetDurabilityCorrectionNormarized ()
	{
		// The correction row is picked by the integer percentage, so 30.8% and 30.1% both select
		// the row for 30.
		return DatabaseHelper.GetMEquipPerformance(GetDurabilityPercentage()).correction;
	}

	private List<TUserEquipSlot> GetEquipSlotListInternal ()
	{
		List<TUserEquipSlot> slots = new List<TUserEquipSlot> ();

		// Owned equipment (positive id) takes its rows from the global slot table; otherwise slots
		// are built from master defaults for equip_id, copying number, active flag, skill and
		// level.
		if (id > 0) {
			slots = UserDataManagerBase.t_user_equip_slot.Where (obj => {
				return obj.user_equip_id == id;
			}).ToList ();
		} else {
			IList<MEquipSlotDefault> equip_slot_defaults = DatabaseHelper.GetEquipSlotDefault (equip_id);
			foreach (var slot in equip_slot_defaults) {
				if (slot.no >= 5) {
					// パッシブ4つ以上は廚2では未実装
					continue;
				}
				var add_slot = new TUserEquipSlot ();
				add_slot.no = slot.no;
				add_slot.active_flag = slot.active_flag;
				add_slot.skill_id = slot.skill_id;
				add_slot.lv = slot.lv;

				slots.Add (add_slot);
			}
		}
		return slots;
	}

	private MEquipLv _equip_lv = null;

	private MEquip _equip = null;

	public BattleParam GetEquipParamsJewel()
	{
		// Holds only the powerup bonuses, added to a fresh BattleParam without any master base
		// stats.
		BattleParam matParams = new BattleParam();
		matParams.hp			+= this.powerup_hp;
		matParams.atk			+= this.powerup_atk;
		matParams.def			+= this.powerup_def;
		matParams.spell_atk		+= this.powerup_spell_atk;
		matParams.spell_def		+= this.powerup_spell_def;
		matParams.avoid			+= this.powerup_avoid;
		matParams.critical		+= this.powerup_critical;

		return matParams;
	}

	private BattleParam GetEquipParamsInternal (int addExp)
	{
		var equipParams = new BattleParam ();
		// An unset equip_id returns a fresh BattleParam without touching master data.
		if (this.equip_id == 0) {
			return equipParams;
		}
		// 存在しない武器IDかどうかを取得したいときに使ってください。
		if (this.Equip == null || TUserEquip.IsEmptyId (this.Equip.id)) {
			return equipParams;
		}
			
		// Base stats come from the master record at the combined experience, and then each powerup
		// bonus is added on top.
		equipParams = Equip.GetEquipParams (this.exp + addExp);
		equipParams.hp_max	+= this.powerup_hp;
		equipParams.atk		+= this.powerup_atk;
		equipParams.def		+= this.powerup_def;
		equipParams.spell_atk	+= this.powerup_spell_atk;
		equipParams.spell_def	+= this.powerup_spell_def;
		equipParams.avoid		+= this.powerup_avoid;
		equipParams.critical	+= this.powerup_critical;
			
		return equipParams;
	}

	// 武術に対応する武器の得意度により、武器ステータスに補正をかける
	private void ApplyDeftnessLevel (ref BattleParam param, int deftnesslv)
	{
		// The performance row is picked by the two-digit weapon type and the deftness level.
		var type = int.Parse (this.equip_id.ToString ().Substring (0, 2));
		var deftnessData = DatabaseHelper.GetWeaponPerformance (type, deftnesslv);
		if (deftnessData.correction > 0) {
			// The correction is stored in thousandths, e.g. 1100 becomes a 1.1 multiplier, turning
			// atk 200 into 220; a correction of 0 or less leaves the stats unchanged.
			var correction = deftnessData.correction / 1000f;
			var eType = (EquipDeftnessParamType)deftnessData.up_param_type;
			// up_param_type chooses which attack stats are scaled; any other value scales nothing.
			switch (eType) {
			case EquipDeftnessParamType.PhyMagAtk:
				param.atk *= correction;
				param.spell_atk *= correction;
				break;
			case EquipDeftnessParamType.PhyAtk:
				param.atk *= correction;
				break;
			case EquipDeftnessParamType.MagAtk:
				param.spell_atk *= correction;
				break;
			default:
				break;
			}
		}
	}

	public bool IsDressEquip ()
	{
		return position_id == (int)EquipPosition.dressHead || position_id == (int)EquipPosition.dressBody;
	}

	public void ResetDressEquipPosition ()
	{
		// Moves a dress head or body entry back to the normal head or body position and leaves
		// every other position unchanged.
		if (position_id == (int)EquipPosition.dressHead) {
			position_id = (int)EquipPosition.head;
		}

		if (position_id == (int)EquipPosition.dressBody) {
			position_id = (int)EquipPosition.body;
		}
	}
}
