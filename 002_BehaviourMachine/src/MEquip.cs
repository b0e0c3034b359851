/*
 * Extends the equipment row with derived data: its slot from type, weapon and position kinds from
 * digits of the id, battle stats scaled from level tables, and icon resource paths. Stats come
 * from two DatabaseHelper lookups: a level row chosen by lv_pattern and exp, then a growth row
 * chosen by powerup_growth_pattern, rare and that level, whose coefficient scales each max-level
 * stat. The default slot and the evolution row are cached in fields on first successful lookup and
 * reused afterwards. Icons load through the ResourceManager singleton, with a category picked by
 * IsWeapon and a path picked by slot and the player's gender flag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

//====================================================================================================
/*!
	@file	MEquip.cs
	@brief	マスタデータ_装備クラス
	@note
					m_equip
*/
//====================================================================================================
[System.Serializable]
public class MEquip : BaseMEquip
{
	//=================================================================
	#region メンバ
	//=================================================================
	/** 経験値	 */
	public int exp;
	public StData stData;
	/** ユーザ装備用キャッシュ	 */
	MEquipSlotDefault _MEquipSlotDefault;
	#endregion
	
	//=================================================================
	#region 取得
	//=================================================================
	public bool IsWeapon {
		get{
			// Types below 20 are weapons, 20 to 29 head, and 30 or more body, so every type falls
			// in exactly one of the three; type 25 is head only.
			return (type < 20);
		}
	}

	public bool IsHead {
		get {
			return (20 <= type && type < 30);
		}
	}

	public bool IsBody {
		get {
			return (30 <= type);
		}
	}

	// 装備オブジェクトからヘアビットレベルをゲットする
	public void GetHairBitList(int gender, List<bool> aHairBitList)
	{
		// The hair row is looked up by this id and the gender number, both passed as strings.
		MEquipHair lHairEnabled = DatabaseHelper.GetMEquipHair(this.id.ToString(), gender.ToString());
		// Clearing comes before the null check, so a missing row leaves the caller's list empty
		// instead of holding old values.
		aHairBitList.Clear();
		
		if (lHairEnabled == null) 
		{
			return;
			
		}
		int lToggle = lHairEnabled.toggle;
		// toggle is written as binary padded to eight digits, highest bit first; toggle 5 becomes
		// 00000101, making entries 5 and 7 true.
		string binary = Convert.ToString (lToggle, 2).PadLeft (8, '0');
		
		// Only the first eight characters are read, so a toggle of 256 or more, which has over
		// eight digits, loses its lowest bits.
		for (int i = 0; i < 8; i++)
		{
			aHairBitList.Add (binary [i] == '1');
		}
	}
	
	/// <summary>
	/// Builds an unsaved TUserEquip for this equipment: id and position 0, the given exp,
	/// durability 99999, and every powerup and repaired_at reset.
	/// </summary>
	public TUserEquip GetDummyTUserEquip(int exp = 0) {
		var equip = new TUserEquip ();
		TUserEquip result = equip;
		result.id = 0;
		// Reads the static t_user, so it must be set before this is called.
		result.user_id = UserDataManagerBase.t_user.id;
		result.position_id = 0;
		result.equip_id = this.id;
		result.exp = exp;
		result.durability = 99999;
		result.powerup_hp = 0;
		result.powerup_atk = 0;
		result.powerup_def = 0;
		result.powerup_spell_atk = 0;
		result.powerup_spell_def = 0;
		result.powerup_avoid = 0;
		result.powerup_critical = 0;
		result.powerup_durability = 0;
		result.repaired_at = string.Empty;
		return result;
    }

	public BattleParam GetEquipParams(int exp = 0)
	{
		var param = new BattleParam ();
		// The level row comes from lv_pattern and exp; its lv then picks the growth row together
		// with powerup_growth_pattern and rare.
		var lvData = DatabaseHelper.GetMEquipLevelByLVPattern (this.lv_pattern, exp, true);
		
		var powerupGrowthPattern = DatabaseHelper.GetMEquipPowerupGrowth (this.powerup_growth_pattern, this.rare, lvData.lv);

		int coefficient = powerupGrowthPattern.coefficient;
		float fix = 1 / 10000.0f;	// 0.01%を1の値にするための補正値

		param.lv = lvData.lv;
		// cost is copied as it is; only the stats below are scaled by the growth coefficient.
		param.cost = cost;
		// Each stat is coefficient times the max-level value times 1/10000, floored, so a
		// coefficient of 5000 keeps about half of a max_lv_hp of 300, near 150.
		param.hp_max = Mathf.Floor (coefficient * this.max_lv_hp * fix);
		param.atk = Mathf.Floor (coefficient * this.max_lv_atk * fix);
		param.def = Mathf.Floor (coefficient * this.max_lv_def * fix);
		param.spell_atk = Mathf.Floor (coefficient * this.max_lv_spell_atk * fix);
		param.spell_def = Mathf.Floor (coefficient * this.max_lv_spell_def * fix);
		param.avoid = Mathf.Floor (coefficient * this.max_lv_avoid * fix);
		param.critical = Mathf.Floor (coefficient * this.max_lv_critical * fix);
		param.stagger_atk = Mathf.Floor (coefficient * this.max_lv_stagger_atk * fix);
		param.stagger_def = Mathf.Floor (coefficient * this.max_lv_stagger_def * fix);
		param.down_atk = Mathf.Floor (coefficient * this.max_lv_down_atk * fix);
		param.down_def = Mathf.Floor (coefficient * this.max_lv_down_def * fix);
		param.element.fire_atk = Mathf.Floor (coefficient * this.attr_fire_atk * fix);
		param.element.fire_def = Mathf.Floor (coefficient * this.attr_fire_def * fix);
		param.element.ice_atk = Mathf.Floor (coefficient * this.attr_ice_atk * fix);
		param.element.ice_def = Mathf.Floor (coefficient * this.attr_ice_def * fix);
		param.element.thunder_atk = Mathf.Floor (coefficient * this.attr_thunder_atk * fix);
		param.element.thunder_def = Mathf.Floor (coefficient * this.attr_thunder_def * fix);
		// The holy attribute values fill the element's light fields.
		param.element.light_atk = Mathf.Floor (coefficient * this.attr_holy_atk * fix);
		param.element.light_def = Mathf.Floor (coefficient * this.attr_holy_def * fix);
		param.element.dark_atk = Mathf.Floor (coefficient * this.attr_dark_atk * fix);
		param.element.dark_def = Mathf.Floor (coefficient * this.attr_dark_def * fix);

		return param;
	}

	public MEquipSlotDefault GetDefaultEquipSlot()
	{
		// A found row is cached, but a null result is not, so a missing row is looked up again on
		// each call.
		if (_MEquipSlotDefault == null)
		{
			_MEquipSlotDefault = DatabaseHelper.GetEquipSlotDefault(this.id, 1);
		}
		return _MEquipSlotDefault;
	}

	//====================================================================================================
	/*!
	@brief	CardList.js = Equip()移植：指定IDの武器タイプを返す
	@note
	@param
	@param
	@return
	*/
	//====================================================================================================
	public static EquipWeaponType GetEquipWeaponType( string check_id ) {

		// Null or one-character ids map to error; otherwise the second character is parsed, so
		// "13001" gives weapon type 3, and a non-digit there makes int.Parse throw.
		if (check_id == null || check_id.Length < 2) {
			return EquipWeaponType.error;
		}
		return (EquipWeaponType)(int.Parse(check_id.Substring(1, 1)));
	}
	
	/// <summary>
	/// 装備の武器タイプを返す
	/// </summary>
	/// <returns></returns>
	public EquipWeaponType GetEquipWeaponType(){
		// Same digit rule applied to this id but with no length check, so an id from 0 to 9 makes
		// Substring throw.
		return (EquipWeaponType)(int.Parse(this.id.ToString().Substring(1,1)));
	}

	//====================================================================================================
	/*!
	@brief	CardList.js = Equip()移植：指定IDのタイプを返す
	@note
	@param
	@param
	@return
	*/
	//====================================================================================================
	public static EquipType GetEquipType( string check_id ) {
	
		// The first two characters are the type, so "21005" gives 21; null or shorter ids throw.
		return (EquipType)(int.Parse(check_id.Substring(0, 2)));
	}
	
	/// <summary>
	/// 装備のタイプを返す
	/// </summary>
	/// <returns></returns>
	public EquipType GetEquipType(){
		return (EquipType)this.type;
	}
	
	public EquipPositionType GetEquipPositionType(){
		string lStr = this.id.ToString();
		
		// An id beginning with 30 is caught before the switch and returns none rather than body.
		if (lStr[0]=='3' && lStr[1]=='0'){
			return EquipPositionType.none;
		}
		
		// Any other leading character, such as 4 or a minus sign, gives error.
		switch(lStr[0]){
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
	
	//====================================================================================================
	/*!
	@brief	指定IDの武器種別に対応するリソース名の接頭辞を返す
	@param	check_id 装備ID
	@return	接頭辞（該当なしの場合はnull）
	*/
	//====================================================================================================
	public static string GetEquipWeaponPrefix( string check_id ) {
		
		// Weapon kinds not listed, including the error returned for short ids, give null.
		switch(GetEquipWeaponType(check_id)){
			
		case EquipWeaponType.sword:
			return "s_";
		case EquipWeaponType.hammer:
			return "h_";
		case EquipWeaponType.lance:
			return "l_";	
		case EquipWeaponType.wand:
			return "w_";
		case EquipWeaponType.knuckle:
			return "k_";
		}
		
		return null;
	}

	//====================================================================================================
	/*!
	@brief	本来装備毎に別々に持たせておくべき物理攻撃回数を返す
	@note
	@note
	@param
	@param	
	@return	
	*/
	//====================================================================================================
	public static int GetEquipWeaponMaxAttack( EquipWeaponType eType ) {
		
		// Listed kinds get 1 to 4 attacks; any other kind gives 0.
		switch (eType) {
		case EquipWeaponType.sword:
			return 3;

		case EquipWeaponType.hammer:
			return 1;

		case EquipWeaponType.lance:
			return 2;

		case EquipWeaponType.wand:
			return 1;

		case EquipWeaponType.knuckle:
			return 4;
		}
		return 0;
	}

	private MEquipEvolution _equip_evolution;
	public MEquipEvolution EquipEvolution
	{
		get 
		{ 
			// Only a positive evolution_id triggers the lookup; with 0 or less the result stays
			// null, and a null lookup is retried on the next read.
			if( _equip_evolution == null && evolution_id > 0)
			{
				_equip_evolution = DatabaseHelper.GetEquipEvolutionById(evolution_id);	
			}			
			return _equip_evolution; 
		}
	}

	// 黄色枠の装備アイコンをロードする
	public Texture2D LoadIconImage128(bool aChangeGender = false)
	{
        return SingletonMonoBehaviour<ResourceManager>.instance.getResource<Texture2D>(GetIconResourceCategory(), GetPathLoadIconImage256(aChangeGender), false);
	}

	// 黄色枠の装備がついているマスクをロードする
	public Texture2D LoadIconMaskImage128(bool aChangeGender = false)
	{		
		// The mask path depends only on rare and evolution_max_rare, so it is the same for both
		// genders; a missing texture is logged and null is still returned.
		var result = SingletonMonoBehaviour<ResourceManager>.instance.getResource<Texture2D>(GetIconResourceCategory(), GetPathLoadIconMaskImage256(), false);
        if (result == null) Debug.LogError("icon mask texture is null : path : " + GetPathLoadIconMaskImage256());
		return result;
	}

	// 白枠装備でも使用している画像をロード
	public Texture2D LoadIconImage256(bool aChangeGender = false)
	{
        return SingletonMonoBehaviour<ResourceManager>.instance.getResource<Texture2D>(GetIconResourceCategory(), GetPathLoadIconImage256(aChangeGender), false);
	}

	private string GetIconResourceCategory(){
		// Weapons load from equip_icon_weapon, head and body pieces from equip_icon.
		if(IsWeapon)
			return "equip_icon_weapon";
		return "equip_icon";
	}

	public string GetPathLoadIconImage128(bool aChangeGender = false){
		// UserDataManager.isMan chooses the Man or Woman folder, and aChangeGender inverts it to
		// get the other gender's path.
		bool lSex = UserDataManager.isMan;
		if(aChangeGender)
			lSex = !lSex;
		if (IsWeapon) {
			return "EquipIcon/Weapon/"+this.id.ToString()+"_128";
		} else if(IsHead) {
			if(lSex)
				return "EquipIcon/Head/Man/"+this.id.ToString()+"_128";
			else
				return "EquipIcon/Head/Woman/"+this.id.ToString()+"_128";
		} else if(IsBody) {
			if(lSex)
				return "EquipIcon/Body/Man/"+this.id.ToString()+"_128";
			else
				return "EquipIcon/Body/Woman/"+this.id.ToString()+"_128";
		}
		return null;
	}

	public string GetPathLoadIconMaskImage256(){
		// rare 3 with evolution_max_rare 5 gives EquipIcon/Mask/rare3_5Mask.
		return "EquipIcon/Mask/rare"+this.rare.ToString()+"_"+this.evolution_max_rare.ToString() + "Mask" ;
	}

	public string GetPathLoadIconImage256(bool aChangeGender = false){
		bool lSex = UserDataManager.isMan;
		if(aChangeGender)
			lSex = !lSex;
		if (IsWeapon) {
			// Same folders as the 128 path with a _256 suffix; a weapon with id 11001 gives
			// EquipIcon/Weapon/11001_256.
			return "EquipIcon/Weapon/"+this.id.ToString()+"_256";
		} else if(IsHead) {
			if(lSex)
				return "EquipIcon/Head/Man/"+this.id.ToString()+"_256";
			else
				return "EquipIcon/Head/Woman/"+this.id.ToString()+"_256";
		} else if(IsBody) {
			if(lSex)
				return "EquipIcon/Body/Man/"+this.id.ToString()+"_256";
			else
				return "EquipIcon/Body/Woman/"+this.id.ToString()+"_256";
		}
		return null;
	}


	// ==================== GetEquipTypeSpName Start ===================== //
	/// <summary>
	/// 装備種別のSPアイコン名を返す　：　120サイズ
	/// </summary>
	/// <returns>The equip type sp name120.</returns>
	public string GetEquipTypeSpName120()
	{
		return GetEquipTypeSpName("120");
	}

	/// <summary>
	/// 装備種別のSPアイコン名を返す　：　240サイズ
	/// </summary>
	/// <returns>The equip type sp name240.</returns>
	public string GetEquipTypeSpName240()
	{
		return GetEquipTypeSpName("240");
	}

	/// <summary>
	/// サイズを指定して、装備種別のSPアイコン名を返す
	/// </summary>
	/// <returns>The equip type sp name.</returns>
	/// <param name="size">Size.</param>
	private string GetEquipTypeSpName(string size)
	{
		// The name is the size, px_card_type_icon_ and a two-digit code; type 12 at size 120 gives
		// 120px_card_type_icon_05.
		StringBuilder result = new StringBuilder();
		result.Append(size).Append("px_card_type_icon_");
		// Only types 11 to 15, 21, 22, 31 and 32 have codes; any other type, such as 16 or 23,
		// throws UnityException.
		switch(this.type)
		{
		case 11:
			return result.Append("01").ToString();	// MAIN WEAPON
		case 12:
			return result.Append("05").ToString();	// SUB WEAPON
		case 13:
			return result.Append("02").ToString();	// 可変武器
		case 14:
			return result.Append("03").ToString();	// 弓
		case 15:
			return result.Append("04").ToString();	// 聖杖
		case 21:
		case 22:
			return result.Append("06").ToString();	// 防具（頭）
		case 31:
		case 32:
			return result.Append("07").ToString();	// 防具（体）
		}
		// 不明な装備種別
		throw new UnityException("unknown equip type.");
	}

	// ==================== GetEquipTypeSpName End   ===================== //
	#endregion

}
