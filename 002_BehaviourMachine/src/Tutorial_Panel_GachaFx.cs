/*
 * Plays the tutorial gacha draw effect for the last gacha result, then leaves the screen. On
 * enable it reads the results and maps their highest rarity to an expectation level for the
 * opening trigger. It builds one single card cell and ten multi-card cells only once, then waits
 * for the opening animation to end. Taps go through OnScreenBtn, where _state moves from the water
 * hole tap to the splash and result animations, then back. In multi draws each card cover falls
 * from above and then tweens along an ellipse to its slot.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Tutorial_Panel_GachaFx : BaseViewController
{
	/// <summary>
	/// Disabled while the splash and result animations run, so taps in that time do nothing; it is
	/// re-enabled when the results are shown.
	/// </summary>
	public BoxCollider _Collider;
	
	GameObject _AnimObj01;
	GameObject _AnimObj02charge;
	GameObject _AnimObj03;
	GameObject _AnimObj04;
	GameObject _AnimObj05;

	Animator _Anim01;
	Animator _Anim02charge;
	Animator _Anim05;
	/// <summary>
	/// _AnimObj02 and _Anim02 are set in OnEnable to the charge background objects and are used in
	/// every later step.
	/// </summary>
	GameObject _AnimObj02;
	Animator _Anim02;

	public GameObject _GachaStageFxRoot;

	public GameObject[] closes;
	public GameObject[] open;

	public TGachaResult[] gachaResult;

	public GameObject _CellPref;
	Transform _CardRoot;
	Transform _CardMultiRoot;
	public GameObject _CardMultiCover;
	
	enum State
	{
		INIT,
		TAP_WATERHOLE,
		FX_END
	}
	
	parts_equip_icon _cell;
	/// <summary>
	/// Ten fixed slots, so a multi draw can show at most ten cards.
	/// </summary>
	parts_equip_icon[] _cell10 = new parts_equip_icon[10];
	List<Transform> _CoverObjs = new List<Transform>();

	/// <summary>
	/// Starts at 1, so results whose rarity is below 1 still count as rarity 1.
	/// </summary>
	int _MaxRareVal = 1;
	int _ExpectationLv = 1;
	int _times = 1;
	bool _byTicket;

	/// <summary>
	/// Starts as INIT, where taps do nothing until the opening has finished.
	/// </summary>
	State _state;
	
	// 10回引く時の演出用のパラメータ
	public float _MultiItemMiniScale;
	public float _MultiItemFallTime;
	public LeanTweenType _MultiItemFallTweenType;
	public float _MultiItemMoveTimeSpan;
	public float _MultiItemMoveTime;
	public LeanTweenType _MultiItemMoveTweenType;
	public Vector2 _MultiItemPosRatio6More;
	public Vector2 _MultiItemPosRatio5Less;
	public Vector2 _MultiItemPosRatio2;
	Vector2 _MultiItemPosRatio;

	protected override void Awake()
	{
		base.Awake();
		
		LoadResources();
		_AnimObj01.SetActive(false);
		_AnimObj02charge.SetActive(false);
		_AnimObj03.SetActive(false);
		_AnimObj04.SetActive(false);
		_AnimObj05.SetActive(false);
		_Collider.enabled = true;
	}
	
	void LoadResources()
	{
		// Effects 01 and 05 are parented to this panel and 02 to 04 to the stage root; each is
		// instantiated once per component lifetime.
		_AnimObj01 = Instantiate(ResourceManager.instance.getResource("prefab_gacha_fx", "01_Panel_Gacha_charge_fx")) as GameObject;
		_AnimObj01.ResetTransform(gameObject);
		
		_AnimObj02charge = Instantiate(ResourceManager.instance.getResource("prefab_gacha_fx", "02_Gacha_BG_charge_fx_root")) as GameObject;
		_AnimObj02charge.ResetTransform(_GachaStageFxRoot);
		
		_AnimObj03 = Instantiate(ResourceManager.instance.getResource("prefab_gacha_fx", "03_water_drop_fx_root")) as GameObject;
		_AnimObj03.ResetTransform(_GachaStageFxRoot, true);
		
		_AnimObj04 = Instantiate(ResourceManager.instance.getResource("prefab_gacha_fx", "04_splash_fx_root")) as GameObject;
		_AnimObj04.ResetTransform(_GachaStageFxRoot, true);
		
		_AnimObj05 = Instantiate(ResourceManager.instance.getResource("prefab_gacha_fx", "05_card_back_bright_fx_root")) as GameObject;
		_AnimObj05.ResetTransform(gameObject);
		
		_Anim01 = _AnimObj01.GetComponent<Animator>();
		// The background Animator is on the first child, not on the instantiated root.
		_Anim02charge = _AnimObj02charge.transform.GetChild(0).GetComponent<Animator>();
		_Anim05 = _AnimObj05.GetComponent<Animator>();

		// The card roots come from the charge effect prefab, so cells are built inside that
		// effect's hierarchy.
		Panel_Gacha_charge_fx gachaChageFx = _AnimObj01.GetComponent<Panel_Gacha_charge_fx>();
		_CardRoot = gachaChageFx._CardRoot;
		_CardMultiRoot = gachaChageFx._CardMultiRoot;
	}

	public override void SetPageMoveArgs (object[] args)
	{
		base.SetPageMoveArgs (args);
		// When args[0] is an int, args[1] must be a bool or the cast throws; other arguments keep
		// the previous draw count and ticket flag.
		if(args[0] is int)
		{
			_times = (int)args[0];
			_byTicket = (bool)args[1];
		}
	}

	protected override void OnEnable ()
	{
		if(closes != null)
		{
			foreach(var x in closes)
			{
				x.SetActive(false);
			}
		}

		base.OnEnable ();
		parts_chat_new_ui.instance.SetClose();

		_Anim02 = _Anim02charge;
		_AnimObj02 = _AnimObj02charge;

		gachaResult = UserDataManager.LastGachaResult;

		// Reset on every enable so a rarity from an earlier draw does not carry over.
		_MaxRareVal = 1;
		foreach(var x in gachaResult)
		{
			int rareValue = x.GetRareValue();
			if(_MaxRareVal < rareValue)
			{
				_MaxRareVal = rareValue;
			}
		}
		_ExpectationLv = TGachaResult.GetExpectetionLv(_MaxRareVal);

		// _cell is null only on the first enable, so the cells and covers are built once. Each
		// multi cell sits under the first child of its cover, and the covers are kept for the
		// fly-in animation.
		if(_cell == null)
		{
			var _item = NGUITools.AddChild(_CardRoot.gameObject, _CellPref);
			_cell = _item.GetComponent<parts_equip_icon>();
			
			for(int i=0; i<_cell10.Length; i++)
			{
				_item = NGUITools.AddChild(_CardMultiRoot.gameObject, _CardMultiCover);
				var target = _item.transform.GetChild(0).gameObject;
				var cell = NGUITools.AddChild(target, _CellPref);
				_cell10[i] = cell.GetComponent<parts_equip_icon>();
				_CoverObjs.Add(_item.transform);
			}
				
		}
		
		_CardMultiRoot.gameObject.SetActive(false);
		// Example: _times 1 shows only the single cell, _times 10 shows all ten, _times 3 shows
		// cells 0 to 2, and _times 2 shows cells 0 and 2.
		_cell.gameObject.SetActive(_times == 1);
		for(int i=0; i<_cell10.Length; i++)
		{
			if (_times != 2)
			{ 
				_cell10[i].gameObject.SetActive(_times > i && _times > 1);
			} else {
				_cell10[i].gameObject.SetActive( i==0 || i==2 );//2枚引く の時は 1枚目と3枚目
			}
		}
		
		_AnimObj02.SetActive(true);
		
		if(!_byTicket)
		{
			// Only draws not paid by ticket get the opening trigger, e.g. expectation level 2
			// gives "op_lv2".
			_Anim02.SetTrigger("op_lv" + _ExpectationLv.ToString());
		}
		
		StartCoroutine(StartTouchMeAnim());
	}
	
	IEnumerator StartTouchMeAnim()
	{
		// オープニング終了まで待機
		while(_Anim02.GetCurrentAnimatorStateInfo(0).IsName("gacha_charge_bg_opening"))
		{
			yield return null;
		}
		
		// Once the opening state is no longer current, taps are accepted and the tap prompt effect
		// appears.
		_state = State.TAP_WATERHOLE;
		_AnimObj01.SetActive(true);
	}
	
	void StartWatorCrown()
	{
		// The collider is turned off first so a second tap cannot start the sequence again.
		_Collider.enabled = false;
		_AnimObj01.SetActive(false);
		
		_AnimObj03.SetActive(true);
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 12, 0f, false, -1, 0.05f);
		
		// After 0.5s the splash appears, the multi-card root is shown for multi draws, and the
		// result sequence starts.
		CoroutineExtensions.WaitThenCallbackRoutine(this, 0.5f, ()=>
		{
			_AnimObj04.SetActive(true);
			if (_times > 1) _CardMultiRoot.gameObject.SetActive(true);
			StartCoroutine(StartResultAnim());
		});
	}
	
	IEnumerator StartResultAnim()
	{
		_Anim02.SetTrigger("go_next");
		// Fixed 4.3s wait for the background "go_next" animation before the cards are shown.
		yield return new WaitForSeconds(4.3f);
		
		_state = State.FX_END;
		_Collider.enabled = true;
		
		_AnimObj03.SetActive(false);
		_AnimObj04.SetActive(false);
		_AnimObj01.SetActive(true);
		
		//カードの文字表示
		if(gachaResult.Length == 1)
		{
			// The branch is chosen by the number of results, not by _times.
			TGachaResult result = gachaResult[0];
			
			MEquip equip = DatabaseHelper.GetMEquipById(result.id.ToString());
			_cell.Reset();
			_cell.SetMEquip(equip);
			
			// Example: rarity 3 gives the trigger "result_3".
			_Anim01.SetTrigger("result_" + result.GetRareValue().ToString());

			// Jingle 10 plays for rarity 3 or higher, jingle 9 for lower.
			if (equip.rare >= 3)
			{
				// ラッキースターゲット
				SingletonMonoBehaviour<SoundManager>.instance.PlayJingle(
					10,
					null );
			} else {
				// ラッキースター
				SingletonMonoBehaviour<SoundManager>.instance.PlayJingle(
					9,
					null );
			}
		}
		else
		{
			int rare_max = 0;
			// Here result i goes into cell i, so there must be no more than ten results.
			if(_times != 2)
			{
				for(int i=0; i<gachaResult.Length; i++)
				{
					TGachaResult result = gachaResult[i];
					
					parts_equip_icon cell = _cell10[i];
					MEquip equip = DatabaseHelper.GetMEquipById(result.id.ToString());
					cell.Reset();
					cell.SetMEquip(equip);
					
					if(rare_max < equip.rare) rare_max = equip.rare;
				}
			} else {
				for(int i=0; i<gachaResult.Length; i++)
				{
					TGachaResult result = gachaResult[i];
					
					// (i+1)*2-2 equals 2i, so results 0 and 1 go into cells 0 and 2, the cells
					// OnEnable made visible for two draws.
					parts_equip_icon cell = _cell10[(i+1)*2-2];
					MEquip equip = DatabaseHelper.GetMEquipById(result.id.ToString());
					cell.Reset();
					cell.SetMEquip(equip);
					
					if(rare_max < equip.rare) rare_max = equip.rare;
				}
			}

			// With three cards the group is shifted down 42 units; other counts stay at 0.
			_CardMultiRoot.SetLocalPositionY(_times == 3 ? -42f : 0f);

			_Anim01.SetTrigger("result_multi");
			StartCoroutine(StartMultiGachaResultAnim());

			if (rare_max >= 3)
			{
				// ラッキースターゲット
				SingletonMonoBehaviour<SoundManager>.instance.PlayJingle(
					10,
					null );
			} else {
				// ラッキースター
				SingletonMonoBehaviour<SoundManager>.instance.PlayJingle(
					9,
					null );
			}
		}
		
		_AnimObj05.SetActive(true);
		// Ticket draws use the "rare" background trigger, others use "normal".
		_Anim05.SetTrigger(_byTicket ? "rare" : "normal");
	}
	
	IEnumerator StartMultiGachaResultAnim()
	{
		// Slots are spread evenly around the ellipse, e.g. 10 draws give 36° each and 5 give 72°;
		// two draws use 90° so the cards land on opposite sides.
		float anglePerItem = 360f / _times;
		
		if (_times == 2) {
			anglePerItem = 90f;
		}
		
		// Cards shrink with the count: 10 draws use _MultiItemMiniScale, and 5 draws fall halfway
		// between 1 and it.
		float scale = Mathf.Lerp(1f, _MultiItemMiniScale, _times/10f);
		
		// Every cover is first moved well above the panel so none shows at an old position before
		// its own animation starts.
		_CoverObjs.Each(t=>t.SetLocalPositionY(600f));
		
		_MultiItemPosRatio = _MultiItemPosRatio6More;
		
		if (_times == 2) {
			_MultiItemPosRatio = _MultiItemPosRatio2;
		} else if (_times <= 5) {
			_MultiItemPosRatio = _MultiItemPosRatio5Less;
		}
		
		// Starts the animation for all ten slots, each one _MultiItemMoveTimeSpan after the one
		// before.
		for(int i=0; i<_cell10.Length; i++)
		{
			StartCoroutine(MultiGachaItemAnim(i, scale, anglePerItem));
			yield return new WaitForSeconds(_MultiItemMoveTimeSpan);
		}
	}

	IEnumerator MultiGachaItemAnim(int index, float scale, float anglePerItem)
	{
		_CoverObjs[index].SetLocalScale(scale, scale, scale);
		_CoverObjs[index].gameObject.SetActive(false);
		
		// π/2 is the top of the ellipse, with x = 0 and y = _MultiItemPosRatio.y.
		float startRad = Mathf.PI / 2f;
		
		float posY = Mathf.Sin(startRad) * _MultiItemPosRatio.y;
		float posX = Mathf.Cos(startRad) * _MultiItemPosRatio.x;
		bool falling = true;
		
		// The cover starts 300 units above its top point and falls onto it.
		_CoverObjs[index].SetLocalPosition(posX, posY + 300f, 0f);
		_CoverObjs[index].gameObject.SetActive(true);
		
		LeanTween.moveLocalY(_CoverObjs[index].gameObject, posY, _MultiItemFallTime)
			.setEase(_MultiItemFallTweenType)
				.setOnComplete(()=>{ falling = false; });
		
		while(falling) yield return null;
		
		// Example with 10 draws: index 0 ends at 90°+36°·9 = 414°, and index 9 stays at 90°. With
		// 2 draws, index 0 ends at 360° (right) and index 2 at 180° (left).
		float rad = startRad + anglePerItem * (_times - 1 - index) * Mathf.Deg2Rad;
		
		if (_times == 2) {
			rad = startRad + anglePerItem * (3 - index) * Mathf.Deg2Rad;
		}
		
		// Example: x 300 and y 200 give (300−200)/300 ≈ 0.33; the value is squared below.
		float ellipseRatioX = (_MultiItemPosRatio.x - _MultiItemPosRatio.y) / _MultiItemPosRatio.x;
		
		float sin_r;
		float cos_r;
		float tr;

		LeanTween.value(_CoverObjs[index].gameObject, new Action<float>((r) =>{
			sin_r = Mathf.Sin(r);
			cos_r = Mathf.Cos(r);
			tr = r;
			// In the first and third quadrants the angle is pushed forward, and in the second and
			// fourth it is pulled back, by |sin|·ratio². The shift is halved when |cos| < 0.4, and
			// angles with |cos| ≤ 0.01 are left unchanged.
			if((sin_r > 0f && cos_r > 0.01f) || 
			   (sin_r < 0f && cos_r < -0.01f)){
				//Sin > 0 && Cos > 0 || Sin < 0 && Cos < 0
				tr = r + Mathf.Abs (sin_r) * Mathf.Pow (ellipseRatioX, 2f) * ((Mathf.Abs (cos_r) < 0.4f)? 0.5f : 1f);
			}else if((sin_r > 0f && cos_r < -0.01f) || 
			         (sin_r < 0f && cos_r > 0.01f)){
				//Sin > 0 && Cos < 0 || Sin < 0 && Cos > 0
				tr = r - Mathf.Abs (sin_r) * Mathf.Pow (ellipseRatioX, 2f) * ((Mathf.Abs (cos_r) < 0.4f)? 0.5f : 1f);
			}
			posY = Mathf.Sin(tr) * _MultiItemPosRatio.y;
			posX = Mathf.Cos(tr) * _MultiItemPosRatio.x;
			_CoverObjs[index].SetLocalPosition(posX, posY, 0f);
		}), startRad, rad, _MultiItemMoveTime).setEase(_MultiItemMoveTweenType);
	}

    void BackToGacha()
    {
        // Hides every effect and sets INIT so further taps do nothing, restores the closes
        // objects, hides the open objects, then asks PanelSwitcher to change scenes.
        _AnimObj01.SetActive(false);
        _AnimObj02.SetActive(false);
        _AnimObj03.SetActive(false);
        _AnimObj04.SetActive(false);
        _AnimObj05.SetActive(false);
        _state = State.INIT;

        if (closes != null)
        {
            foreach (var x in closes)
            {
                x.SetActive(true);
            }
        }

        if (open != null)
        {
            foreach (var x in open)
            {
                x.SetActive(false);
            }
        }

        SingletonMonoBehaviour<PanelSwitcher>.instance.ChangeScenes(null, null);
    }
    
	public void OnScreenBtn()
	{
		// Taps in INIT fall through and do nothing.
		switch (_state) 
		{
			case State.TAP_WATERHOLE: StartWatorCrown(); break;
			case State.FX_END: BackToGacha(); break;
		}
	}
}
