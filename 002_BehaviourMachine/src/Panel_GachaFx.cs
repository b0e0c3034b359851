/*
 * Plays the gacha reveal effect as a small state machine driven by screen taps. Awake instantiates
 * every effect prefab once and hides them. OnEnable reads the last gacha result, picks the
 * background variant from the rare flag, derives the expectation level from the highest rare
 * value, and waits for the opening animation before accepting taps. The first tap runs the water
 * crown, splash and result animations, which end in FX_END. The next tap, or the Android back
 * button, hides everything and changes scenes. _times and _isRareGacha come from SetPageMoveArgs
 * and are read from OnEnable onward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Panel_GachaFx : BaseViewController
{
	/// <summary>
	/// Starts enabled in Awake. It is turned off while effects play and turned back on once taps
	/// are allowed again.
	/// </summary>
	public BoxCollider _Collider;

	//　ガチャエフェクト　日付変更対応
	GameObject _AnimObj01;
	GameObject _AnimObj02free;
	GameObject _AnimObj02charge;
	GameObject _AnimObj03;
	GameObject _AnimObj04;
	GameObject _AnimObj05;

	Animator _Anim01;
	Animator _Anim02free;
	Animator _Anim02charge;
	Animator _Anim04;
	Animator _Anim05;

	/// <summary>
	/// Points at either the charge or the free background effect, chosen on each enable from
	/// _isRareGacha.
	/// </summary>
	GameObject _AnimObj02;
	Animator _Anim02;
	public GameObject _GachaStageFxRoot;

	public GameObject[] closes;

	/// <summary>
	/// True from OnEnable until BackToGacha, so other code can tell that the reveal is on screen.
	/// </summary>
	public static bool isInGachaScene = false;

	// 現在のガチャ結果
	public TGachaResult[] gachaResult;

	// Gitタスク１１２５ガチャ結果の期待演出
	public GameObject _CellPref;
	Transform _CardRoot;
	Transform _CardMultiRoot;
	public GameObject _CardMultiCover;
	parts_equip_icon _cell;
	/// <summary>
	/// Ten result slots for multiple draws. They are built on the first enable and reused
	/// afterwards.
	/// </summary>
	parts_equip_icon[] _cell10 = new parts_equip_icon[10];
	bool _isRareGacha;

	//　変数
	State _state;

	/// <summary>
	/// Highest rare value in the current results. It never goes below 1, even for an empty result
	/// array.
	/// </summary>
	int _MaxRareVal = 1;
	int _ExpectationLv = 1;
	int _times = 1;

	//　マルチガチャ表示項目
	public float _MultiItemMiniScale;
	public float _MultiItemFallTime;
	public LeanTweenType _MultiItemFallTweenType;
	public float _MultiItemMoveTimeSpan;
	public float _MultiItemMoveTime;
	public LeanTweenType _MultiItemMoveTweenType;
	public Vector2 _MultiItemPosRatio6More;
	public Vector2 _MultiItemPosRatio5Less;
	public Vector2 _MultiItemPosRatio2;
	/// <summary>
	/// Ellipse radii (x, y) for the multi-result orbit, picked per run from the three public
	/// presets.
	/// </summary>
	Vector2 _MultiItemPosRatio;
	/// <summary>
	/// Parallel to _cell10: cover i holds cell i under its first child.
	/// </summary>
	List<Transform> _CoverObjs = new List<Transform>();

	//　演出のステート　パネルが開かれた段階ではINIT、ウォータークラウンのタッチ待ちではTAP_WATERHOLE、演出が終わって画面タッチで戻る段階ではFX_END
	enum State
	{
		INIT,
		TAP_WATERHOLE,
		FX_END,
	}

	/// <summary>
	/// Creates the effect objects and hides all six, so nothing plays until OnEnable and taps turn
	/// pieces on.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		LoadResources();

		_AnimObj01.SetActive(false);
		_AnimObj02free.SetActive(false);
		_AnimObj02charge.SetActive(false);
		_AnimObj03.SetActive(false);
		_AnimObj04.SetActive(false);
		_AnimObj05.SetActive(false);

		_Collider.enabled = true;
	}

	/// <summary>
	/// Effects 01 and 05 are parented to this panel and the rest to the stage root. The 02
	/// animators sit on the first child of their roots. The card roots come from the component on
	/// effect 01, so the result icons live inside that effect's hierarchy.
	/// </summary>
	private void LoadResources()
	{
		// ［演出01］
		_AnimObj01 = Instantiate(ResourceManager.instance.getResource("prefab_gacha_fx", "01_Panel_Gacha_charge_fx")) as GameObject;
		_AnimObj01.ResetTransform(gameObject);

		// ［演出02］
		_AnimObj02charge = Instantiate(ResourceManager.instance.getResource("prefab_gacha_fx", "02_Gacha_BG_charge_fx_root")) as GameObject;
		_AnimObj02charge.ResetTransform(_GachaStageFxRoot);
		_AnimObj02free = Instantiate(ResourceManager.instance.getResource("prefab_gacha_fx", "02_Gacha_BG_free_fx_root")) as GameObject;
		_AnimObj02free.ResetTransform(_GachaStageFxRoot);

		// ［演出03］
		_AnimObj03 = Instantiate(ResourceManager.instance.getResource("prefab_gacha_fx", "03_water_drop_fx_root")) as GameObject;
		_AnimObj03.ResetTransform(_GachaStageFxRoot, true);

		// ［演出04］
		_AnimObj04 = Instantiate(ResourceManager.instance.getResource("prefab_gacha_fx", "04_splash_fx_root")) as GameObject;
		_AnimObj04.ResetTransform(_GachaStageFxRoot, true);

		// ［演出05］
		_AnimObj05 = Instantiate(ResourceManager.instance.getResource("prefab_gacha_fx", "05_card_back_bright_fx_root")) as GameObject;
		_AnimObj05.ResetTransform(gameObject);

		// Animatorを取得しておく
		_Anim01 = _AnimObj01.GetComponent<Animator>();
		_Anim02charge = _AnimObj02charge.transform.GetChild(0).GetComponent<Animator>();
		_Anim02free = _AnimObj02free.transform.GetChild(0).GetComponent<Animator>();
		_Anim04 = _AnimObj04.GetComponent<Animator>();
		_Anim05 = _AnimObj05.GetComponent<Animator>();

		Panel_Gacha_charge_fx p_g_c_f = _AnimObj01.GetComponent<Panel_Gacha_charge_fx>();
		_CardRoot = p_g_c_f._CardRoot;
		_CardMultiRoot = p_g_c_f._CardMultiRoot;
	}

	public override void SetPageMoveArgs(object[] args)
	{
		base.SetPageMoveArgs(args);
		// The second argument is read as the rare flag only when the first is an int. Otherwise
		// both fields keep their previous values.
		if(args[0] is int)
		{
			_times = (int)args[0];
			_isRareGacha = (bool)args[1];
		}
	}

	void OnDisable()
	{
		Banner.disable = false;
	}

	protected override void OnEnable()
	{
		// The objects in closes stay hidden while the reveal plays and are shown again in
		// BackToGacha.
		if(closes != null)
		{
			foreach(var a in closes)
			{
				a.SetActive(false);
			}
		}

		base.OnEnable();

		// t3627 ガチャ演出中は非表示にしておく
		SingletonExecInEdit<NameLabelManager>.instance.gameObject.SetActive(false);
		ChatLabelManager.instance.gameObject.SetActive(false);

		if(PlayerArrow.instance)
		{
			PlayerArrow.instance.UnsetPlayerSeed ();
		}

		isInGachaScene = true;
		// Taps are ignored for the first 2 seconds after opening.
		_Collider.enabled = false;
		this.WaitThenCallbackRoutine(2f,()=>{
				_Collider.enabled = true;
			});

		if(_isRareGacha)
		{
			_Anim02 = _Anim02charge;
			_AnimObj02 = _AnimObj02charge;
		}
		else
		{
			_Anim02 = _Anim02free;
			_AnimObj02 = _AnimObj02free;
		}
		
		// ガチャリザルトを取得
		gachaResult = UserDataManager.LastGachaResult;

		// 演出で起用するガチャの期待可能レベルを求めておく
		_MaxRareVal = 1;
		// For example, rare values 2, 4, 3 give _MaxRareVal 4. That value then selects the
		// expectation level used for the free background's opening trigger.
		foreach(var result in gachaResult)
		{
			int result_val = result.GetRareValue();
			if(_MaxRareVal < result_val)
			{
				_MaxRareVal = result_val;
			}
		}
		_ExpectationLv = TGachaResult.GetExpectetionLv(_MaxRareVal);

		// The cells are built only once, because _cell stays set across later enables. Each of the
		// ten covers gets its own cell.
		if(_cell==null)
		{
			GameObject cellObj = NGUITools.AddChild(_CardRoot.gameObject, _CellPref);
			_cell = cellObj.GetComponent<parts_equip_icon>();
			_cell.SetButtonCollisionActivate(false);
					
			for (var i = 0;i < _cell10.Length;i++)
			{
				GameObject multi = NGUITools.AddChild(_CardMultiRoot.gameObject, _CardMultiCover);
				cellObj = NGUITools.AddChild(multi.transform.GetChild(0).gameObject, _CellPref);
				_cell10[i] = cellObj.GetComponent<parts_equip_icon>();
				_cell10[i].SetButtonCollisionActivate(false);
				_CoverObjs.Add(multi.transform);
			}
		}

		// The multi root stays hidden until the splash in StartWatorCrown.
		_CardMultiRoot.gameObject.SetActive(false);
		// The single cell shows only when _times is 1. For other counts except 2, the first _times
		// slots show: 5 shows slots 0 to 4, and 1 shows none. For 2, slots 0 and 2 show, which
		// matches the 2i placement in StartResultAnim.
		_cell.gameObject.SetActive(_times == 1);
		for(var i = 0 ; i < _cell10.Length ; i++)
		{
			if(_times != 2)
			{
				_cell10[i].gameObject.SetActive(_times > i && _times > 1);
			}
			else
			{
				_cell10[i].gameObject.SetActive(i == 0 || i == 2);
			}
		}

		_AnimObj02.SetActive(true);
		if(!_isRareGacha)
		{
			// Only the free variant gets a level trigger, for example "op_lv3" for level 3.
			_Anim02.SetTrigger("op_lv" + _ExpectationLv);
		}

		StartCoroutine(StartTouchMeAnim());

		if(!TutorialManager.IsTutorial())
		{
			SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackButtonDelegate(BackToGacha);
		}
		
		Panel_Badge_Btn.instance.SetActive(false);
	}

	private IEnumerator StartTouchMeAnim()
	{
		// ［演出02］が始まるまでちょっと待つ
		while(_Anim02.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.gacha_charge_bg_opening")) yield return null;

		_state = State.TAP_WATERHOLE;

		// Releases the input blocker and shows effect 01 as the tap prompt.
		SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(SingletonExecInEditNoUpdate<GameCoreRoot>.instance.gameObject, false);
		_AnimObj01.SetActive(true);		// タッチ待ちへ
	}

	/// <summary>
	/// Runs on the first tap. With the collider off, no further tap registers until FX_END. After
	/// 0.5 s the splash plays, the multi root appears when there is more than one draw, and the
	/// result sequence starts.
	/// </summary>
	private void StartWatorCrown()
	{
		_Collider.enabled = false;

		// ウォータークラウンアニメ開始
		_AnimObj01.SetActive(false);
		_AnimObj03.SetActive(true);
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1,12,0.0f,false,-1,0.05f);

		this.WaitThenCallbackRoutine(0.5f, () =>
			{
				_AnimObj04.SetActive(true);
				_Anim04.SetBool("by_ticket", true);

				if(_times > 1)
				{
					_CardMultiRoot.gameObject.SetActive(true);
				}

				StartCoroutine(StartResultAnim());
			});
	}

	/// <summary>
	/// Triggers the background's next phase and waits a fixed 4.3 s before showing results. The
	/// FX_END state and the re-enabled collider make the next tap close the panel.
	/// </summary>
	private IEnumerator StartResultAnim()
	{
		_Anim02.SetTrigger("go_next");

		// 演出終了まで待つ
		yield return new WaitForSeconds(4.3f);

		_state = State.FX_END;		// 画面をタッチするとパネルを閉じて戻る

		_Collider.enabled = true;

		_AnimObj04.SetActive(false);
		_AnimObj01.SetActive(true);

		// This branches on the number of results, not on _times. The trigger is "result_" plus the
		// rare value, for example "result_4".
		if(gachaResult.Length == 1)
		{
			TGachaResult result = gachaResult[0];
			MEquip equip = DatabaseHelper.GetMEquipById( result.id.ToString() );
			_cell.Reset();
			_cell.SetMEquip(equip, false);
			_cell.SetButtonCollisionActivate(false);
			_Anim01.SetTrigger("result_" + result.GetRareValue());

			// Jingle 10 plays for rare 3 or higher and jingle 9 otherwise. The multi branch makes
			// the same choice using the highest rare value.
			if(equip.rare >= 3)
			{
				SingletonMonoBehaviour<SoundManager>.instance.PlayJingle(10,null,-1.0f,false);
			}
			else
			{
				SingletonMonoBehaviour<SoundManager>.instance.PlayJingle(9,null,-1.0f,false);
			}
		}
		else
		{
			int rare_max = 0;
			// For counts other than 2, result i fills slot i.
			if(_times != 2)
			{
				for(var i = 0; i < gachaResult.Length; ++i)
				{
					TGachaResult result = gachaResult[i];
					parts_equip_icon icon = _cell10[i];
					MEquip equip = DatabaseHelper.GetMEquipById( result.id.ToString() );
					icon.Reset();
					icon.SetMEquip(equip, false);
					icon.SetButtonCollisionActivate(false);
					
					if(rare_max < equip.rare)
					{
						rare_max = equip.rare;
					}
				}
			}
			else
			{
				for(var i = 0; i < gachaResult.Length; ++i)
				{
					TGachaResult result = gachaResult[i];
					// ((i+1)*2)-2 equals 2i, so result 0 goes to slot 0 and result 1 to slot 2.
					parts_equip_icon icon = _cell10[((i+1)*2)-2];
					MEquip equip = DatabaseHelper.GetMEquipById( result.id.ToString() );
					icon.Reset();
					icon.SetMEquip(equip, false);
					icon.SetButtonCollisionActivate(false);

					if(rare_max < equip.rare)
					{
						rare_max = equip.rare;
					}
				}
			}

			// Three draws lower the multi root by 42. Every other count uses 0.
			_CardMultiRoot.SetLocalPositionY(_times == 3 ? -42f : 0f);
			_Anim01.SetTrigger("result_multi");

			// Runs alongside this coroutine, so the jingle and effect 05 start while the items are
			// still moving.
			StartCoroutine(StartMultiGachaResultAnim());
			
			if(rare_max >= 3)
			{
				SingletonMonoBehaviour<SoundManager>.instance.PlayJingle(10,null,-1.0f,false);
			}
			else
			{
				SingletonMonoBehaviour<SoundManager>.instance.PlayJingle(9,null,-1.0f,false);
			}
		}

		_AnimObj05.SetActive(true);
		_Anim05.SetTrigger(_isRareGacha ? "rare" : "normal");
	}

	/// <summary>
	/// Sets the angle step and scale, then starts one item animation for every slot, spaced by
	/// _MultiItemMoveTimeSpan. For example, 5 draws give a 72° step and a scale halfway between 1
	/// and _MultiItemMiniScale. 2 draws use 90° instead of 180°.
	/// </summary>
	private IEnumerator StartMultiGachaResultAnim()
	{
		float anglePerItem = 360f / _times;
		if(_times == 2)
		{
			anglePerItem = 90f; // 2回のときは特別処理
		}

		float scale = Mathf.Lerp(1f,_MultiItemMiniScale,_times/10f);

		// Every cover is parked at y 600 before its own animation places it.
		_CoverObjs.Each(t=>
			{
				t.SetLocalPositionY(600f);
			});

		_MultiItemPosRatio = _MultiItemPosRatio6More;
		if(_times == 2)
		{
			_MultiItemPosRatio = _MultiItemPosRatio2;
		}
		else if(_times <= 5)
		{
			_MultiItemPosRatio = _MultiItemPosRatio5Less;
		}

		for(var i = 0;i < _cell10.Length;i++)
		{
			StartCoroutine(MultiGachaItemAnim(i,scale,anglePerItem));
			yield return new WaitForSeconds(_MultiItemMoveTimeSpan);
		}
	}

	/// <summary>
	/// Starts at angle π/2, the top of the ellipse (x 0, y = ratio.y). The item drops in from 300
	/// above, then sweeps to its final angle. For 5 draws, index 4 stays at 90° while index 0
	/// travels to 90 + 72·4 = 378°.
	/// </summary>
	private IEnumerator MultiGachaItemAnim(int index,float scale,float anglePerItem)
	{
		_CoverObjs[index].SetLocalScale(scale,scale,scale);
		_CoverObjs[index].gameObject.SetActive(false);

		float startRad = Mathf.PI / 2f;
		float y = Mathf.Sin(startRad) * _MultiItemPosRatio.y;
		float x = Mathf.Cos(startRad) * _MultiItemPosRatio.x;

		// まず落ちてくる
		bool falling = true;
		_CoverObjs[index].SetLocalPosition(x,y+300f,0);
		_CoverObjs[index].gameObject.SetActive(true);
		LeanTween.moveLocalY(_CoverObjs[index].gameObject,y,_MultiItemFallTime).setEase(_MultiItemFallTweenType).setOnComplete(()=>{falling = false;});

		while(falling) yield return null;

		float rad = startRad + anglePerItem * (_times - 1 - index) * Mathf.Deg2Rad;
		// For 2 draws, index 0 ends at 90 + 90·3 = 360° (right side) and index 2 at 90 + 90·1 =
		// 180° (left side).
		if(_times == 2)
		{
			// 2回の時は特別処理
			rad = startRad + anglePerItem * (3 - index) * Mathf.Deg2Rad;
		}

		// Example: radii x 300 and y 200 give 1/3, squared 1/9. At r = 45°, sin and cos share a
		// sign, so the angle is pushed forward by about 0.707/9 ≈ 0.079 rad. Where the signs
		// differ, it is pulled back by the same amount. The shift is halved when |cos| < 0.4 and
		// skipped when |cos| ≤ 0.01.
		float ellipse_ratio_x = (_MultiItemPosRatio.x - _MultiItemPosRatio.y) / _MultiItemPosRatio.x;
		float sin_r,cos_r,tr;
		LeanTween.value(_CoverObjs[index].gameObject,r=>
			{
				// 楕円の不自然さを補正する
				sin_r = Mathf.Sin(r);
				cos_r = Mathf.Cos(r);

				tr = r;

				if((sin_r > 0f && cos_r > 0.01f) || (sin_r < 0f && cos_r < -0.01f))
				{
					tr = r + (Mathf.Abs(sin_r) * Mathf.Pow(ellipse_ratio_x,2f) * (Mathf.Abs(cos_r) < 0.4f ? 0.5f : 1f));
				}
				else if((sin_r > 0f && cos_r < -0.01f) || (sin_r < 0f && cos_r > 0.01f))
				{					
					tr = r - (Mathf.Abs(sin_r) * Mathf.Pow(ellipse_ratio_x,2f) * (Mathf.Abs(cos_r) < 0.4f ? 0.5f : 1f));
				}

				y = Mathf.Sin(tr) * _MultiItemPosRatio.y;
				x = Mathf.Cos(tr) * _MultiItemPosRatio.x;

				_CoverObjs[index].SetLocalPosition(x,y,0);
			},startRad,rad,_MultiItemMoveTime).setEase(_MultiItemMoveTweenType);
	}

    /// <summary>
    /// Reached by a tap at FX_END or by the Android back button. It hides all effects, returns to
    /// INIT, shows closes again, restores the player seed, clears isInGachaScene and changes scenes
    /// with null arguments.
    /// </summary>
    private void BackToGacha()
    {
		_AnimObj01.SetActive(false);

		_AnimObj02.SetActive(false);

		_AnimObj03.SetActive(false);

		_AnimObj04.SetActive(false);

		_AnimObj05.SetActive(false);

		_state = State.INIT;

		if(closes != null)
		{
			foreach(var a in closes)
			{
				a.SetActive(true);
			}
		}

		SingletonExecInEdit<NameLabelManager>.instance.gameObject.SetActive(false);
		ChatLabelManager.instance.gameObject.SetActive(false);
		if(PlayerArrow.instance)
		{
			PlayerArrow.instance.SetPlayerSeed ();
		}

		isInGachaScene = false;

		SingletonMonoBehaviour<PanelSwitcher>.instance.ChangeScenes(null, null);
    }

	//　画面タッチ
	public void OnScreenBtn()
	{
		// In INIT, taps do nothing, so tapping before the opening animation ends has no effect.
		switch(_state)
		{
			case State.TAP_WATERHOLE:
				StartWatorCrown();
				break;

			case State.FX_END:
				BackToGacha();
				break;

			default: break;
		}
	}
}
