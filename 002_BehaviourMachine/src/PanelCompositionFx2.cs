/*
 * Shows the result of an equipment power-up and animates its experience gauge.
 * SetWeaponMaterialIcon stores the equipment records from before and after, and the material used.
 * It fills the icons, hides the gauge and starts StartExpUpAnimation. That coroutine waits, shows
 * the gauge at the old experience, plays a jingle and activates one of three result objects chosen
 * by powerUpType. It then steps experience toward the new value frame by frame, spawning a
 * level-up effect at each level boundary, and finally reveals the tap-screen part. UpdateRun
 * invokes _OnClick once _CurTime reaches _EnTime and input is present, so _OnClick must be
 * assigned first.
 */
using UnityEngine;
using System.Collections;

public class PanelCompositionFx2 : UIParts2 {

	public GameObject  result_01;
	public GameObject  result_02;
	public GameObject  result_03;

	public System.Action  _OnClick;
	public float  _CurTime;
	public float  _EnTime;

	public TUserEquip  oldTUserEquip;
	public TUserEquip  afterTUserEquip;
	public int afterExp;

	parts_equip_icon mainWeaponIcon = null;
	parts_material_icon materialIcon = null;
	UISlider expSlider  = null;

	TUserMaterial selectMaterial = null;

	public bool isLevelUpRun = false;

	GameObject tapScreen = null;

	int powerUpType = 1;

	protected override void AwakeRun ()
	{
		base.AwakeRun ();
		
		if (tapScreen == null)
		{
			// The tap-screen part is looked up only once and stays hidden until the gauge
			// animation has finished.
			tapScreen = GetParts<parts_TapScreen>("parts_TapScreen").gameObject;
		}
		tapScreen.SetActive(false);	
	}

	public void SetWeaponMaterialIcon(TUserEquip oldEquip,TUserEquip tUserEquip, TUserMaterial tUserMaterial, int materialNum, int powerUpType)
	{
		oldTUserEquip = oldEquip;
		afterTUserEquip = tUserEquip;
		// afterExp is the target that the gauge loop counts toward and that the final gauge value
		// is drawn from.
		afterExp = tUserEquip.exp;
		this.selectMaterial = tUserMaterial;
		this.powerUpType = powerUpType;

		mainWeaponIcon = GetComponentInChildren<parts_equip_icon>();
		materialIcon = GetComponentInChildren<parts_material_icon>();
		expSlider = GetComponentInChildren<UISlider>();

		if(mainWeaponIcon != null)
		{
			mainWeaponIcon.SetMEquip(tUserEquip.Equip, false);
			mainWeaponIcon.SetShowLabel(false);
		}

		if(materialIcon != null)
		{
			materialIcon.SetTUserMaterial(tUserMaterial);
			materialIcon.SetShowLabel(false);

			if(expSlider != null)
			{
				// The gauge's parent is hidden here and shown again by the coroutine after its
				// three-second wait.
				expSlider.gameObject.transform.parent.gameObject.SetActive(false);
			}
		}

		StartCoroutine(StartExpUpAnimation());
	}

	IEnumerator StartExpUpAnimation()
	{
		//少し待ってからゲージ開始
		yield return new WaitForSeconds(3f);

		expSlider.gameObject.transform.parent.gameObject.SetActive(true);
		expSlider.value = SetExpGuage(oldTUserEquip.exp, oldTUserEquip.EquipLv);
		
		MEquipLv equiplv = oldTUserEquip.EquipLv;
		int exp = oldTUserEquip.exp;

		// Type 1 plays jingle 6, while types 2 and 3 both play jingle 7; any other value shows no
		// result object and plays no jingle.
		switch(powerUpType)
		{
		case 1:
			SingletonMonoBehaviour<SoundManager>.instance.PlayJingle(6, null, -1f, false);
			SetSeikou();
			break;
		case 2:
			SingletonMonoBehaviour<SoundManager>.instance.PlayJingle(7, null, -1f, false);
			SetDaiseikou();
			break;
		case 3:
			SingletonMonoBehaviour<SoundManager>.instance.PlayJingle(7, null, -1f, false);
			SetTyouDaiseikou();
			break;
		}
		yield return new WaitForSeconds(0.5f);
		while (exp < afterTUserEquip.exp)
		{
			expSlider.value = SetExpGuage(exp, equiplv);
			// Reaching the current level's max_exp looks up the level for the new experience in
			// the equipment's rarity pattern; a null result ends the animation with one last
			// effect.
			if (exp >= equiplv.max_exp)
			{
				equiplv = DatabaseHelper.GetMEquipLevelByLVPattern(oldTUserEquip.Equip.rare, exp, false);

				if (equiplv == null)
				{
					LvUpEffect();
					break;
				}
				// Steps one point past the threshold before the next frame continues counting.
				exp += 1;
				if(isLevelUpRun == false)	//初回レベルアップ
				{
					isLevelUpRun = true;
				}
				LvUpEffect();
			}
			else
			{
				// The step is the total gain divided by five, scaled by frame time, so the whole
				// gain takes about five seconds; e.g. a gain of 300 at deltaTime 0.02 gives 1.2,
				// truncated to 1, and the minimum of 1 keeps small gains moving.
				int add = (int)((afterExp - oldTUserEquip.exp) / 5.0f * Time.deltaTime);
				if(add < 1) add = 1;
				exp += add;
				if (exp > afterExp) exp = afterExp;
			}
			yield return 0;
		}

		Debug.LogError("selectMaterial.Material.type = " + selectMaterial.Material.type);

		// Material type 3 adds jingle 12 and a Power_Up_fx effect placed like the level-up effect.
		if(selectMaterial.Material.type == 3)
		{
			SingletonMonoBehaviour<SoundManager>.instance.PlayJingle(12, null, -1f, false);

			GameObject loadA = (GameObject)Resources.Load("LocalData/PowerUp/Power_Up_fx");
			GameObject levelUpUI = NGUITools.AddChild(this.gameObject, loadA);
			
			// The effect sits 250 UI units right of the gauge, scaled by the root's x scale.
			levelUpUI.transform.position = expSlider.transform.position + new Vector3(250f * UIRootScale.scale.x, 0, 0);
			levelUpUI.transform.localScale = UIRootScale.scale;
		}
		// The final value uses the last level reached in the loop.
		expSlider.value = SetExpGuage(afterExp, equiplv);
		
		tapScreen.SetActive(true);
	}
	
	void LvUpEffect()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 20, 0f, false, -1, 0.05f);

		GameObject loadA = (GameObject)Resources.Load("LocalData/PowerUp/Level_Up_fx");
		GameObject levelUpUI = NGUITools.AddChild(this.gameObject, loadA);

		levelUpUI.transform.position = expSlider.transform.position + new Vector3(250f * UIRootScale.scale.x, 0, 0);
		levelUpUI.transform.localScale = UIRootScale.scale;
	}
	
	float SetExpGuage(int exp, MEquipLv tUserEquip)
	{
		float value = 0f;	//値
		if (tUserEquip != null)
		{
			// The level's range is inclusive, hence the +1; e.g. min 100, max 199, exp 150 gives
			// 50 / 100 = 0.5. A null level yields 0.
			value = (float)(exp - tUserEquip.min_exp) / (tUserEquip.max_exp + 1 - tUserEquip.min_exp);	//値
		}
		return value;
	}

	public void SetInitResult()
	{
		result_01.SetActive(false);
		result_02.SetActive(false);
		result_03.SetActive(false);
	}
	public void SetSeikou()
	{
		result_01.SetActive(true);
		result_02.SetActive(false);
		result_03.SetActive(false);
	}
	public void SetDaiseikou()
	{
		result_01.SetActive(false);
		result_02.SetActive(true);
		result_03.SetActive(false);
	}
	public void SetTyouDaiseikou()
	{
		result_01.SetActive(false);
		result_02.SetActive(false);
		result_03.SetActive(true);
	}

	protected override void UpdateRun()
	{
		base.UpdateRun();
		_CurTime += Time.deltaTime;
		// _CurTime counts from the panel's start, and _OnClick fires on every frame with input
		// once the threshold is passed.
		if (_CurTime >= _EnTime && SingletonMonoBehaviour<InputManager>.instance.isInput) 
		{
			_OnClick();
		}
	}
}
