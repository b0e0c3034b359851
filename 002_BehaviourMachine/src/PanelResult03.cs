/*
 * Shows five weapon skill rows (sword, spear, knuckle, hammer, staff) on a result panel and
 * animates each row from its pre-battle experience to its current experience. Start runs through
 * Util.WaitFrame and fills each row's level, bar and correction text from the static
 * oldWeaponSkill snapshot and the weapon performance table. SetPanelResult03 then reads the
 * current points, starts one SetPointSlider coroutine per weapon type and starts a StartTimer
 * coroutine. The coroutines share the old and now level and exp fields. They stay idle until
 * setPointSliderStartFlag is set, so another component must raise that flag after SetPanelResult03
 * before the bars move.
 */
using UnityEngine;
using System.Collections;

public class PanelResult03 : MonoBehaviour
{
	//スライダー達
	public UILabel swordLvLabel;
	public UISlider swordSlider;
	public UILabel swordPowerLabel;
	public UILabel swordPowerNumLabel;
	
	public UILabel spearLvLabel;
	public UISlider spearSlider;
	public UILabel spearPowerLabel;
	public UILabel spearPowerNumLabel;
	
	public UILabel knuckleLvLabel;
	public UISlider knuckleSlider;
	public UILabel knucklePowerLabel;
	public UILabel knucklePowerNumLabel;
	
	public UILabel hammerLvLabel;
	public UISlider hammerSlider;
	public UILabel hammerPowerLabel;
	public UILabel hammerPowerNumLabel;
	
	public UILabel staffLvLabel;
	public UISlider staffSlider;
	public UILabel staffPowerLabel;
	public UILabel staffPowerNumLabel;
	
	// LevelUpエフェクトのプレハブ
	public GameObject levelUpEffect;
	
	/// <summary>
	/// Receives StartActiveTimer once StartTimer's one-second wait has passed, unless its
	/// pushButtonFlag is already set.
	/// </summary>
	public PanelNewResult panelNewResult;
	
	/// <summary>
	/// Pre-battle levels, filled in Start; SetPointSlider replaces them whenever the looked-up
	/// level changes, and that change is what plays the level-up sound and effect.
	/// </summary>
	private int oldSwordLv;
	private int oldSpearLv;
	private int oldKnuckleLv;
	private int oldHammerLv;
	private int oldStaffLv;
	
	/// <summary>
	/// Pre-battle points that SetPointSlider increments one at a time until each reaches its
	/// matching now value.
	/// </summary>
	private int oldSwordExp;
	private int oldSpearExp;
	private int oldKnuckleExp;
	private int oldHammerExp;
	private int oldStaffExp;
	/// <summary>
	/// Target points copied from _UserDataCur in SetPanelResult03; until that runs they are 0, so
	/// no animation loop takes a step.
	/// </summary>
	private int nowSwordExp;
	private int nowSpearExp;
	private int nowKnuckleExp;
	private int nowHammerExp;
	private int nowStaffExp;
	
	/// <summary>
	/// Static snapshot of weapon skills to animate from, read only in Start, so it must be assigned
	/// before this panel starts; when it is null every row stays at level 1 with an empty bar.
	/// </summary>
	public static TUserWeaponSkill[] oldWeaponSkill;
	// スライダーのセットをはじめるフラグ
	public bool setPointSliderStartFlag = false;

	/// <summary>
	/// Maps an up_param_type code to the label shown beside a weapon's correction value: 1, 2 and 3
	/// each have a fixed label, and any other code gives an empty string.
	/// </summary>
	string GetUpParamType( int upParamType )
	{
		string upParamTypeStr = string.Empty;
		switch ( upParamType )
		{
		case 1:
			// %
			upParamTypeStr = "物理・魔法攻撃力";
			break;
		case 2:
			// L/M/H
			upParamTypeStr = "物理攻撃力";
			break;
		case 3:
			// P/M/G
			upParamTypeStr = "魔法攻撃力";
			break;
		}
		
		return upParamTypeStr;
	}
	
	void Start()
	{
		// Each row is first reset to level 1, an empty bar and +0.0, so a weapon missing from the
		// snapshot or the table keeps these defaults.
		StartCoroutine( Util.WaitFrame( () => {
			swordLvLabel.text = "1";
			swordSlider.value = 0;
			swordPowerNumLabel.text = "+0.0";
			hammerLvLabel.text = "1";
			hammerSlider.value = 0;
			hammerPowerNumLabel.text = "+0.0";
			spearLvLabel.text = "1";
			spearSlider.value = 0;
			spearPowerNumLabel.text = "+0.0";
			staffLvLabel.text = "1";
			staffSlider.value = 0;
			staffPowerNumLabel.text = "+0.0";
			knuckleLvLabel.text = "1";
			knuckleSlider.value = 0;
			knucklePowerNumLabel.text = "+0.0";
			
			if ( oldWeaponSkill != null )
			{
				foreach ( TUserWeaponSkill weaponSkill in oldWeaponSkill )
				{
					if ( weaponSkill.type == (int)EquipType.SWORD )
					{
						// Level and points come from fixed indexes (0 for sword through 4 for
						// staff), while the fill uses the matched element, so the snapshot is
						// expected in that order. Fill is the share of the level's span: with
						// min_point 100, max_point 199 and point 150 it is 50 / 100 = 0.5.
						oldSwordLv = oldWeaponSkill[0].level;
						oldSwordExp = oldWeaponSkill[0].point;
						swordLvLabel.text = oldSwordLv.ToString();
						swordSlider.value = (float)(weaponSkill.point - weaponSkill.min_point) / (weaponSkill.max_point + 1 - weaponSkill.min_point);
					}
					else if ( weaponSkill.type == (int)EquipType.LANCE )
					{
						oldSpearLv = oldWeaponSkill[1].level;
						oldSpearExp = oldWeaponSkill[1].point;
						spearLvLabel.text = oldSpearLv.ToString();
						spearSlider.value = (float)(weaponSkill.point - weaponSkill.min_point) / (weaponSkill.max_point + 1 - weaponSkill.min_point);
					}
					else if ( weaponSkill.type == (int)EquipType.KNUCKLE )
					{
						oldKnuckleLv = oldWeaponSkill[2].level;
						oldKnuckleExp = oldWeaponSkill[2].point;
						knuckleLvLabel.text = oldKnuckleLv.ToString();
						knuckleSlider.value = (float)(weaponSkill.point - weaponSkill.min_point) / (weaponSkill.max_point + 1 - weaponSkill.min_point);
					}
					else if ( weaponSkill.type == (int)EquipType.HAMMER )
					{
						oldHammerLv = oldWeaponSkill[3].level;
						oldHammerExp = oldWeaponSkill[3].point;
						hammerLvLabel.text = oldHammerLv.ToString();
						hammerSlider.value = (float)(weaponSkill.point - weaponSkill.min_point) / (weaponSkill.max_point + 1 - weaponSkill.min_point);
					}
					else if ( weaponSkill.type == (int)EquipType.WAND )
					{
						oldStaffLv = oldWeaponSkill[4].level;
						oldStaffExp = oldWeaponSkill[4].point;
						staffLvLabel.text = oldStaffLv.ToString();
						staffSlider.value = (float)(weaponSkill.point - weaponSkill.min_point) / (weaponSkill.max_point + 1 - weaponSkill.min_point);
					}
				}
			}
		
			// 各武器の上位補正の種類を検索
			var weaponPerformanceArray = DatabaseHelper.GetMWeaponPerformanceAll();
			// Every table row of a weapon type overwrites that row's power label, so the last row
			// read decides it. The number label changes only for the row whose lv equals the old
			// level found above, which is why this loop must run after the snapshot loop.
			if ( weaponPerformanceArray != null )
			{
				foreach ( MWeaponPerformance weaponPerformance in weaponPerformanceArray )
				{
					switch ( weaponPerformance.type )
					{
					case (int)EquipType.SWORD:
						swordPowerLabel.text = GetUpParamType( weaponPerformance.up_param_type );
						if ( weaponPerformance.lv == oldSwordLv )
						{
							// Correction is shown as (correction - 1000) / 10 with a plus sign:
							// 1055 gives +5.5, and 1050 gives +5 because float ToString drops a
							// zero fraction.
							swordPowerNumLabel.text = "+" + ( ( weaponPerformance.correction - 1000f ) / 10f ).ToString();
						}
						break;
					case (int)EquipType.LANCE:
						spearPowerLabel.text = GetUpParamType( weaponPerformance.up_param_type );
						if ( weaponPerformance.lv == oldSpearLv )
						{
							spearPowerNumLabel.text = "+" + ( ( weaponPerformance.correction - 1000f ) / 10f ).ToString();
						}
						break;
					case (int)EquipType.KNUCKLE:
						knucklePowerLabel.text = GetUpParamType( weaponPerformance.up_param_type );
						if ( weaponPerformance.lv == oldKnuckleLv )
						{
							knucklePowerNumLabel.text = "+" + ( ( weaponPerformance.correction - 1000f ) / 10f ).ToString();
						}
						break;
					case (int)EquipType.HAMMER:
						hammerPowerLabel.text = GetUpParamType( weaponPerformance.up_param_type );
						if ( weaponPerformance.lv == oldHammerLv )
						{
							hammerPowerNumLabel.text = "+" + ( ( weaponPerformance.correction - 1000f ) / 10f ).ToString();
						}
						break;
					case (int)EquipType.WAND:
						staffPowerLabel.text = GetUpParamType( weaponPerformance.up_param_type );
						if ( weaponPerformance.lv == oldStaffLv )
						{
							staffPowerNumLabel.text = "+" + ( ( weaponPerformance.correction - 1000f ) / 10f ).ToString();
						}
						break;
					}
				}
			}
			
		} ) );
	}
	
	/// <summary>
	/// Looks up the performance row for a weapon type and level and formats its correction the same
	/// way Start does; SetPointSlider calls it on each level change.
	/// </summary>
	string GetWeaponPerformanceCorrection( int equipType, int lv )
	{
		MWeaponPerformance mWeaponPerformance = DatabaseHelper.GetWeaponPerformance( equipType,
																					lv );
		
		return "+" + ( ( mWeaponPerformance.correction - 1000f ) / 10f ).ToString();
	}
	
	public void SetPanelResult03()
	{
		// 新規ポイントの取得
		foreach ( TUserWeaponSkill weaponSkill in UserDataManager.instance._UserDataCur.t_user_weapon_skill )
		{
			// Only the five known types are copied; an entry of any other type is ignored, and a
			// type absent from _UserDataCur leaves its now value unchanged.
			if ( weaponSkill.type == (int)EquipType.SWORD )
			{
				nowSwordExp = weaponSkill.point;
			}
			else if ( weaponSkill.type == (int)EquipType.LANCE )
			{
				nowSpearExp = weaponSkill.point;
			}
			else if ( weaponSkill.type == (int)EquipType.KNUCKLE )
			{
				nowKnuckleExp = weaponSkill.point;
			}
			else if ( weaponSkill.type == (int)EquipType.HAMMER )
			{
				nowHammerExp = weaponSkill.point;
			}
			else if ( weaponSkill.type == (int)EquipType.WAND )
			{
				nowStaffExp = weaponSkill.point;
			}
		}
		
		// スライダーのアニメーションの実行
		TUserWeaponSkill[] tUserWeaponSkill;
		// The list that decides which coroutines start comes from _UserDataUp when it has weapon
		// skills, and otherwise from _UserDataCur; the target points were taken from _UserDataCur
		// above in either case.
		if ( UserDataManager.instance._UserDataUp != null && UserDataManager.instance._UserDataUp.t_user_weapon_skill != null )
		{
			tUserWeaponSkill = UserDataManager.instance._UserDataUp.t_user_weapon_skill;
		}
		else
		{
			tUserWeaponSkill = UserDataManager.instance._UserDataCur.t_user_weapon_skill;
		}
		// All five types start the same coroutine, which branches on the type itself; an unknown
		// type starts nothing.
		foreach ( TUserWeaponSkill weaponSkill in tUserWeaponSkill )
		{
			if ( weaponSkill.type == (int)EquipType.SWORD )
			{
				StartCoroutine( SetPointSlider( weaponSkill ) );
			}
			else if ( weaponSkill.type == (int)EquipType.LANCE )
			{
				StartCoroutine( SetPointSlider( weaponSkill ) );
			}
			else if ( weaponSkill.type == (int)EquipType.KNUCKLE )
			{
				StartCoroutine( SetPointSlider( weaponSkill ) );
			}
			else if ( weaponSkill.type == (int)EquipType.HAMMER )
			{
				StartCoroutine( SetPointSlider( weaponSkill ) );
			}
			else if ( weaponSkill.type == (int)EquipType.WAND )
			{
				StartCoroutine( SetPointSlider( weaponSkill ) );
			}
		}
		// The timer starts alongside the slider coroutines and does not wait for them.
		StartCoroutine( StartTimer() );
	}
	
	/// <summary>
	/// スライダーのアニメーション
	/// </summary>
	IEnumerator SetPointSlider( TUserWeaponSkill weaponSkill )
	{
		// Polls once per frame until setPointSliderStartFlag is set elsewhere, then pauses half a
		// second, so rows started together begin moving together.
		while( !setPointSliderStartFlag ) { yield return null; }

		yield return new WaitForSeconds( 0.5f );
		
		// Each branch steps its old exp by one point and asks the level table which level that
		// point belongs to. When the level differs from the stored one, it plays the sound, spawns
		// a levelUpEffect clone under this object at that row's local position, and refreshes the
		// level and correction labels. The rows differ only in effect position and step delay:
		// sword waits 0.02 s, spear and knuckle wait one frame, and hammer and staff wait 0.05 s.
		if ( weaponSkill.type == (int)EquipType.SWORD )
		{
			// Runs no step when old exp is already at or above the now value, for example when no
			// points were gained.
			while( oldSwordExp < nowSwordExp )
			{
				oldSwordExp++;
				
				// 実際のポイント数から現在のレベルの情報を取得
				MWeaponSkillLv mWeaponSkillLv = DatabaseHelper.GetWeaponSkillLvByPoint( oldSwordExp );

				if ( oldSwordLv != mWeaponSkillLv.lv )
				{
					// SE制御
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1, 20, 0f, false, -1, 0.05f );

					// レベルアップエフェクトの読み込み
					#region.pref
					GameObject lvUpEffect = (GameObject)Instantiate( levelUpEffect );
					lvUpEffect.transform.parent = gameObject.transform;
					lvUpEffect.transform.localPosition = new Vector3( -175f, 380f, 0.0f );
					lvUpEffect.transform.localScale = Vector3.one;
					lvUpEffect.SetActive( true );
					// Storing the new level stops later points in the same level from firing the
					// effect again.
					oldSwordLv = mWeaponSkillLv.lv;
					swordLvLabel.text = mWeaponSkillLv.lv.ToString();
					swordPowerNumLabel.text = GetWeaponPerformanceCorrection( weaponSkill.type, mWeaponSkillLv.lv );
					#endregion
				}
				// Fill uses the bounds of the level just looked up, so it drops back toward 0 on a
				// level change: with bounds 100 to 199, point 199 fills 0.99, and point 200 in a
				// next level starting at 200 fills 0.
				swordSlider.value = (float)(oldSwordExp - mWeaponSkillLv.min_point) / (mWeaponSkillLv.max_point + 1 - mWeaponSkillLv.min_point);
				
				yield return new WaitForSeconds( 0.02f );
			}
		}
		else if ( weaponSkill.type == (int)EquipType.LANCE )
		{
			while( oldSpearExp < nowSpearExp )
			{
				oldSpearExp++;
				
				// 実際のポイント数から現在のレベルの情報を取得
				MWeaponSkillLv mWeaponSkillLv = DatabaseHelper.GetWeaponSkillLvByPoint( oldSpearExp );
				
				if ( oldSpearLv != mWeaponSkillLv.lv )
				{
					// SE制御
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1, 20, 0f, false, -1, 0.05f );
						
					// レベルアップエフェクトの読み込み
					#region.pref
					GameObject lvUpEffect = (GameObject)Instantiate( levelUpEffect );
					lvUpEffect.transform.parent = gameObject.transform;
					lvUpEffect.transform.localPosition = new Vector3( -175f, 300f, 0.0f );
					lvUpEffect.transform.localScale = Vector3.one;
					lvUpEffect.SetActive( true );
					oldSpearLv = mWeaponSkillLv.lv;
					spearLvLabel.text = mWeaponSkillLv.lv.ToString();
					spearPowerNumLabel.text = GetWeaponPerformanceCorrection( weaponSkill.type, mWeaponSkillLv.lv );
					#endregion
				}
				spearSlider.value = (float)(oldSpearExp - mWeaponSkillLv.min_point) / (mWeaponSkillLv.max_point + 1 - mWeaponSkillLv.min_point);
				
				yield return null;
			}
		}
		else if ( weaponSkill.type == (int)EquipType.KNUCKLE )
		{
			while( oldKnuckleExp < nowKnuckleExp )
			{
				oldKnuckleExp++;
				
				// 実際のポイント数から現在のレベルの情報を取得
				MWeaponSkillLv mWeaponSkillLv = DatabaseHelper.GetWeaponSkillLvByPoint( oldKnuckleExp );
				
				if ( oldKnuckleLv != mWeaponSkillLv.lv )
				{
					// SE制御
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1, 20, 0f, false, -1, 0.05f );
						
					// レベルアップエフェクトの読み込み
					#region.pref
					GameObject lvUpEffect = (GameObject)Instantiate( levelUpEffect );
					lvUpEffect.transform.parent = gameObject.transform;
					lvUpEffect.transform.localPosition = new Vector3( -175f, 215f, 0.0f );
					lvUpEffect.transform.localScale = Vector3.one;
					lvUpEffect.SetActive( true );
					oldKnuckleLv = mWeaponSkillLv.lv;
					knuckleLvLabel.text = mWeaponSkillLv.lv.ToString();
					knucklePowerNumLabel.text = GetWeaponPerformanceCorrection( weaponSkill.type, mWeaponSkillLv.lv );
					#endregion
				}
				knuckleSlider.value = (float)(oldKnuckleExp - mWeaponSkillLv.min_point) / (mWeaponSkillLv.max_point + 1 - mWeaponSkillLv.min_point);
				
				yield return null;
			}
		}
		else if ( weaponSkill.type == (int)EquipType.HAMMER )
		{
			while( oldHammerExp < nowHammerExp )
			{
				oldHammerExp++;
				
				// 実際のポイント数から現在のレベルの情報を取得
				MWeaponSkillLv mWeaponSkillLv = DatabaseHelper.GetWeaponSkillLvByPoint( oldHammerExp );
				
				if ( oldHammerLv != mWeaponSkillLv.lv )
				{
					// SE制御
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1, 20, 0f, false, -1, 0.05f );
						
					// レベルアップエフェクトの読み込み
					#region.pref
					GameObject lvUpEffect = (GameObject)Instantiate( levelUpEffect );
					lvUpEffect.transform.parent = gameObject.transform;
					lvUpEffect.transform.localPosition = new Vector3( -175f, 300f, 0.0f );
					lvUpEffect.transform.localScale = Vector3.one;
					lvUpEffect.SetActive( true );
					oldHammerLv = mWeaponSkillLv.lv;
					hammerLvLabel.text = mWeaponSkillLv.lv.ToString();
					hammerPowerNumLabel.text = GetWeaponPerformanceCorrection( weaponSkill.type, mWeaponSkillLv.lv );
					#endregion
				}
				hammerSlider.value = (float)(oldHammerExp - mWeaponSkillLv.min_point) / (mWeaponSkillLv.max_point + 1 - mWeaponSkillLv.min_point);
				
				yield return new WaitForSeconds( 0.05f );
			}
		}
		else if ( weaponSkill.type == (int)EquipType.WAND )
		{
			while( oldStaffExp < nowStaffExp )
			{
				oldStaffExp++;
				
				// 実際のポイント数から現在のレベルの情報を取得
				MWeaponSkillLv mWeaponSkillLv = DatabaseHelper.GetWeaponSkillLvByPoint( oldStaffExp );
				
				if ( oldStaffLv != mWeaponSkillLv.lv )
				{
					// SE制御
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 1, 20, 0f, false, -1, 0.05f );
						
					// レベルアップエフェクトの読み込み
					#region.pref
					GameObject lvUpEffect = (GameObject)Instantiate( levelUpEffect );
					lvUpEffect.transform.parent = gameObject.transform;
					lvUpEffect.transform.localPosition = new Vector3( -175f, 50f, 0.0f );
					lvUpEffect.transform.localScale = Vector3.one;
					lvUpEffect.SetActive( true );
					oldStaffLv = mWeaponSkillLv.lv;
					staffLvLabel.text = mWeaponSkillLv.lv.ToString();
					staffPowerNumLabel.text = GetWeaponPerformanceCorrection( weaponSkill.type, mWeaponSkillLv.lv );
					#endregion
				}
				staffSlider.value = (float)(oldStaffExp - mWeaponSkillLv.min_point) / (mWeaponSkillLv.max_point + 1 - mWeaponSkillLv.min_point);
				
				yield return new WaitForSeconds( 0.05f );
			}
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Waits one second after SetPanelResult03, then starts the result panel's timer with 3 unless
	/// the button flag on panelNewResult is already set.
	/// </summary>
	private IEnumerator StartTimer()
	{
		yield return new WaitForSeconds( 1f );
		
		if ( panelNewResult.pushButtonFlag ) { yield break; }
		
		panelNewResult.StartActiveTimer( 3 );
	}
}
