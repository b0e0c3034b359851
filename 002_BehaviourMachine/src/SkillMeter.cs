/*
 * Tracks two skill gauges, main and sub, each running from 0 to 1. Each frame the first gauge
 * sprite shows whichever one matches the local player's equipped slot. CheckCoolTimeValue loads
 * each slot's cooldown in seconds. UseCharge empties the equipped gauge and starts a coroutine
 * that refills it over that cooldown divided by _CoolTimeRatio, then plays the ready effects if
 * that slot is still equipped. A gauge whose cooldown is 0 stays empty after UseCharge until
 * Charge adds to it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillMeter : SingletonMonoBehaviour<SkillMeter>
{

		[SerializeField] private Animator _SkillLvAnim;
		[SerializeField] private Animator _SkillLvMaxAnim;
		[SerializeField] private Animator _SkillLvMaxBgAnim;
		[SerializeField] private Animator _SkillSetFxAnim;

		[SerializeField] private GameObject _GaugesParent;
		[SerializeField] GameObject _ElementSwitcherObj;
		[SerializeField] GameObject _IconSwitcherObj;

		[SerializeField] private LeanTweenType _IconAnimTweenType;
		[SerializeField] private float _IconAnimTime;

		public bool _SkillActive = false;
		public bool _SkillWait = false;

		public UISprite[] _GaugeArr;

		[ReadOnly]public float _ComboGaugeMainValue=0.0f;
		[ReadOnly]public float _ComboGaugeSubValue=0.0f;
		
		[SerializeField][ReadOnly]float _CoolTimeMain = 0f;//クールタイム
		[SerializeField][ReadOnly]float _CoolTimeSub = 0f;//クールタイム

		/// <summary>
		/// スキル発動国のクールタイムを短縮するための倍率
		/// </summary>
		public float _CoolTimeRatio = 1.0f;
		
		UISprite _SkillMeterSp;
		UIButton[] _SkillUIBtns;

		/// <summary>
		/// ゲージが最大以上ならtrue
		/// </summary>
		public bool isSkillCharged
		{
			get {
				PlayerCharacter	player = PlayerCharacter.LocalPlayer;
				if( player != null && player.HasCurrentActiveSkillFx )
				{
					float currentGauge = player._PlayerEvents._isMainEquiped ? _ComboGaugeMainValue : _ComboGaugeSubValue;
					// Exact equality holds because Awake, Charge and both coroutines set a full
					// gauge to exactly 1.0.
					return ( currentGauge == 1.0f );
				}

				return false;
			}
		}


		protected override void Awake () {
			base.Awake ();
			
			_GaugeArr = _GaugesParent.GetComponentsInChildren<UISprite>(true);

			foreach ( UISprite lS in _GaugeArr )
			{
				lS.fillAmount = 0f;
			}
			
			// Both gauges start full.
			_ComboGaugeMainValue=1;
			_ComboGaugeSubValue=1;

			_SkillMeterSp = GetComponent<UISprite>();
			_SkillUIBtns = gameObject.GetComponentsInChildren<UIButton>(true);
	}//aw
	
	// Update is called once per frame
	void Update ()
	{
		PlayerCharacter lPlayer = PlayerCharacter.LocalPlayer;
		
		if(lPlayer != null)
		{
			
		// Only _GaugeArr[0] is drawn, and the equipped slot decides which value it shows.
		if( lPlayer._PlayerEvents._isMainEquiped )
		{
			_GaugeArr[ 0 ].fillAmount = _ComboGaugeMainValue;
		}else
		{
			_GaugeArr[ 0 ].fillAmount = _ComboGaugeSubValue;
		}
		
		}
	}//update

	public void CheckCoolTimeValue( PlayerCharacter player ){
		if( player == null )
			player = PlayerCharacter.LocalPlayer;

		if( player != null ){
			
			// -----------------------------処理上-1になってしまう為、-1返却されたらを修正
			if( player._activeSkillInfoMain.skillId > 0 )
			{
				_CoolTimeMain=0;
				
				if(TutorialManager.IsTutorial()){
					// The tutorial uses fixed cooldowns: 20 seconds for main and 30 for sub.
					_CoolTimeMain = 20;
				}else{
					MSkill skill = DatabaseHelper.GetMSkillById(player._activeSkillInfoMain.skillId.ToString());
					MSkillEffect effect = skill.GetMainSkillEffect(player._activeSkillInfoMain.lv);
					if(effect != null){
						// cool_time is divided by 1000, so 15000 becomes a 15-second cooldown. A
						// null effect leaves the cooldown at 0.
						_CoolTimeMain = effect.cool_time / 1000.0f;
					}
				}
			}else
			{
				_ComboGaugeMainValue=0.0f;
			}
			
			
			// -----------------------------処理上-1になってしまう為、-1返却されたらを修正
			if( player._activeSkillInfoSub.skillId > 0 )
			{
				_CoolTimeSub = 0;
				if(TutorialManager.IsTutorial()){
					_CoolTimeSub = 30;
				}else{
					MSkill skill = DatabaseHelper.GetMSkillById(player._activeSkillInfoSub.skillId.ToString());
					MSkillEffect effect = skill.GetMainSkillEffect(player._activeSkillInfoSub.lv);
					if(effect != null){
						_CoolTimeSub = effect.cool_time / 1000.0f;
					}
				}
			}else
			{
				_ComboGaugeSubValue = 0.0f;
			}

			// Each reload resets the cooldown multiplier to 1, removing any shortening.
			_CoolTimeRatio = 1.0f;
		}
	}

	public void UseCharge ()
	{
		if( PlayerCharacter.LocalPlayer._PlayerEvents._isMainEquiped )
		{
			_ComboGaugeMainValue = 0;
			
			// A running refill is stopped before a new one starts, so two coroutines never add to
			// the same gauge.
			if ( _CoolTimeMain > 0 ) {
				if(_CoolTimeMainRoutine != null){
					StopCoroutine( _CoolTimeMainRoutine );
					_CoolTimeMainRoutine = null;
				}				
				_CoolTimeMainRoutine = StartCoroutine( StartCoolTimeMain() );
			}
		}else
		{
			_ComboGaugeSubValue = 0;
			
			if ( _CoolTimeSub > 0 ) {
				if(_CoolTimeSubRoutine != null){
					StopCoroutine( _CoolTimeSubRoutine );
					_CoolTimeSubRoutine = null;
				}
			
				_CoolTimeSubRoutine = StartCoroutine( StartCoolTimeSub() );
			}
		}

		BattleInput.instance.ChangeAlpha();
	}
	public void Charge ( float ratio )
	{
		// Adds to both gauges whatever slot is equipped, capping each at 1.
		_ComboGaugeMainValue+=ratio;
		if(_ComboGaugeMainValue>1.0f){ _ComboGaugeMainValue=1.0f;}
		
		_ComboGaugeSubValue+=ratio;
		if(_ComboGaugeSubValue>1.0f){ _ComboGaugeSubValue=1.0f;}
	}

	Coroutine _CoolTimeMainRoutine;
	Coroutine _CoolTimeSubRoutine;

	private IEnumerator StartCoolTimeMain () {
		while ( _ComboGaugeMainValue < 1.0f ) {
			// Each frame adds real elapsed time / cooldown / ratio. With cooldown 20 and ratio 1
			// the gauge fills in 20 seconds, and ratio 0.5 shortens that to 10. Unscaled time
			// keeps the refill running when Time.timeScale changes.
			_ComboGaugeMainValue += Time.unscaledDeltaTime / _CoolTimeMain / _CoolTimeRatio;
			yield return null;
		}
		
		// Clamps the last frame's overshoot back to exactly 1.
		_ComboGaugeMainValue = 1.0f;
		
		// The ready effects play only if the main slot is still equipped when the gauge fills.
		if( PlayerCharacter.LocalPlayer._PlayerEvents._isMainEquiped )
		{
			BattleInput.instance.ChangeAlpha();
			_SkillLvAnim.gameObject.SetActive( true );
			_SkillLvMaxAnim.gameObject.SetActive( true );
			_SkillSetFxAnim.gameObject.SetActive( true );
		}
	}//combogauge main
	
	private IEnumerator StartCoolTimeSub () {
		while ( _ComboGaugeSubValue < 1.0f ) {
			_ComboGaugeSubValue += Time.unscaledDeltaTime / _CoolTimeSub / _CoolTimeRatio;
			yield return null;
		}
		
		_ComboGaugeSubValue = 1.0f;
		
		if ( ! PlayerCharacter.LocalPlayer._PlayerEvents._isMainEquiped )
		{
			BattleInput.instance.ChangeAlpha();
			_SkillLvAnim.gameObject.SetActive( true );
			_SkillLvMaxAnim.gameObject.SetActive( true );
			_SkillSetFxAnim.gameObject.SetActive( true );
		}
	}//combogauge sub

	// ゲージMAX演出を開始する
	private void StartGaugeMaxIconAnim()
	{
		// Cancelling the tweens and resetting the scale to 1 lets a repeated call start cleanly,
		// without stacking tweens.
		LeanTween.cancel(_ElementSwitcherObj);
		LeanTween.cancel(_IconSwitcherObj);

		// デフォルトスケールは1とする
		_ElementSwitcherObj.transform.SetLocalScale(1, 1, 1);
		_IconSwitcherObj.transform.SetLocalScale(1, 1, 1);

		// 演出
		Vector3 toScale = new Vector3(1.1f, 1.1f, 1.1f);
		LeanTween.scale(_ElementSwitcherObj, toScale, _IconAnimTime).setEase(_IconAnimTweenType).setRepeat(2).setLoopPingPong();
		LeanTween.scale(_IconSwitcherObj, toScale, _IconAnimTime).setEase(_IconAnimTweenType).setRepeat(2).setLoopPingPong();
	}

	public void SetSkillBtnVisible(bool flag){
			// Hides the meter by making its sprite fully transparent rather than deactivating it.
			// It toggles every UIButton found in Awake, inactive ones included.
			_SkillMeterSp.color = flag ? Color.white : Color.clear;
			_SkillUIBtns.Each(btn => btn.isEnabled = flag);
	}
}
