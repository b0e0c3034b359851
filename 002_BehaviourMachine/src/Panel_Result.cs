/*
 * Runs the battle result screen. It fades the panel in and shows icons for added equipment, a rank
 * label, and three switchable pages (basic result, durability, proficiency). It also animates an
 * experience gauge that can fill past full several times. Each Show method records its target page
 * and plays _TweenPosition backward; OnFinished then switches pages, plays the tween forward and
 * advances the gauge. NextGeugeUp and StartLevelUp call each other through tween callbacks, using
 * up one whole unit of upGeuge per level-up, until StartDrop sets finished_geuge.
 */
using UnityEngine;
using System.Collections;

public class Panel_Result : MonoBehaviour
{
	// inspector
	public GameObject _ResultPanel;
	public GameObject _DurabilityPanel;
	public GameObject _ProficiencyPanel;
	public GameObject _BtnResult;
	public GameObject _BtnDurability;
	public GameObject _BtnProficiency;
	public UIGrid _BtnsGrid;
	public UILabel _TxExp;
	public UILabel _TxGold;
	public UISlider _ExpSlider;
	public GameObject _LevelUpFx;
	public UISprite _RankSprite;
	public UILabel _RankLabel;

	UIPanel _Panel;
	public TweenPosition _TweenPosition;
	public UIGrid _Grid;

	enum PanelState {
		BASIC_INFO,
		DURABILITY,
		PROFICIENCY,
	}
	PanelState _PanelState;
	bool animated = false;

	public UITexture[] _GetItems;
	public DurabilltyInfo[] durabilltyes = new DurabilltyInfo[4];
	public ProficiencyInfo[] _ProficiencyInfos = new ProficiencyInfo[2];

	public GameObject GeugeUpCanceler;
	bool finished_geuge;

	/// <summary>
	/// Gauge fills still to play: each whole unit above 1 is one full fill with a level-up, and the
	/// remainder is the final fill, so 1.5 gives one level-up and then a fill to 0.5.
	/// </summary>
	public float upGeuge = 1.5f;

	// Use this for initialization
	void Start ()
	{
		// 最初は耐久度、熟練度の表示を無くしておく
		_DurabilityPanel.GetComponent<UIWidget>().alpha = 0f;
		_ProficiencyPanel.GetComponent<UIWidget>().alpha = 0f;
		
		_Panel = GetComponent<UIPanel>();
		_Panel.alpha = 0f;
		float waitTime = 0.5f;
		TweenAlpha.Begin(_Panel.gameObject, waitTime, 1f );
		StartCoroutine( SetPanelAlpha( waitTime ) );
		
		_DurabilityPanel.transform.position = new Vector3( 1.5f, 0, 1 );
		_ResultPanel.transform.position = new Vector3( 1.5f, 0, 1 );
		_ProficiencyPanel.transform.position = new Vector3( 1.5f, 0, 1 );

		// _GetItems needs at least as many entries as t_user_equip has items.
		for( int i=0;i<UserDataManager.instance._UserDataAdd.t_user_equip.Length; i++ )
		{
			_GetItems[i].mainTexture = UserDataManager.instance._UserDataAdd.t_user_equip[i].LoadIconImage128( false );
			_GetItems[i].gameObject.SetActive( true );
		}

		RankCalc();
	}
	/// <summary>
	/// Restores the alpha of the two hidden sub-panels after the same delay as the fade-in.
	/// </summary>
	IEnumerator SetPanelAlpha( float waitTime ) {
		yield return new WaitForSeconds( waitTime );
		_DurabilityPanel.GetComponent<UIWidget>().alpha = 1.0f;
		_ProficiencyPanel.GetComponent<UIWidget>().alpha = 1.0f;
		yield return null;
	}

	public void SetExpAndGoldLabel()
	{
		_TxExp.text = UserDataManager.instance._UserDataUp.t_user.exp.ToString();
		_TxGold.text = UserDataManager.instance._UserDataUp.t_user.gold.ToString();
	}

	int GetExpCalc() {
		int basicExp = 100;
		float skillCoefficient = 15f / 10f;
		int expBase = 10;
		int comboPiont = SingletonMonoBehaviour<ComboLabel>.instance._ComboCountRecord;
		float comboCoefficient = 1.0f;
		// The base part is 100 * 2 * 1.5 * 10 = 3000 plus 100 per recorded combo; with 5 combos
		// and a label count of 40 the result is 3000 + 500 + 40 = 3540.
		int basicExpAns = (int)(( basicExp * 2 * skillCoefficient * expBase ) + ( comboPiont * comboCoefficient * basicExp ));
		return basicExpAns + SingletonMonoBehaviour<BattleExpLabel>.instance._Count;
	}

	void RankCalc() {
		string rank = "C";
		int rankPoint = 0;
		string[] time = QuestManager.Instance.GetBattleTimeLimit().Split(':');
		// The limit text is parsed as minutes and seconds, so "02:30" gives 150.
		int timeLimitInt = int.Parse(time[0]) * 60 + int.Parse(time[1]);

		int remainingTime = QuestManager.BATTLE_TIME * 60 - timeLimitInt;
		float playerHpPercentage = 0f;

		// With no Player object the HP share stays 0, which adds the full 900.
		GameObject player = GameObject.FindWithTag("Player");
		if(player != null)
		{
			PlayerCharacter playerCC = player.GetComponent<PlayerCharacter>();
			playerHpPercentage = playerCC.Hp / playerCC.HpMax;
		}
		else{ Debug.LogError("RankCalc:Error Not Player Object"); }
		// Lower scores give better ranks. Remaining time in seconds plus up to 900 for lost HP is
		// bucketed by 200: 0 to 199 gives SSS, 1200 to 1399 gives D, and any other value falls to
		// D through the default case.
		int rankCalc = (int)(remainingTime + 900f * ( 1.0f - playerHpPercentage ));
		// Integer division truncates toward zero, so a rankCalc of -150 still lands in bucket 0
		// (SSS), while -250 gives -1 and falls to D. For example, 150 remaining plus half the HP
		// lost (450) gives 600, which is bucket 3, rank A.
		rankPoint = rankCalc / 200;
		switch( rankPoint ) {
		case 0:
			rank = "SSS";
			break;
		case 1:
			rank = "SS";
			break;
		case 2:
			rank = "S";
			break;
		case 3:
			rank = "A";
			break;
		case 4:
			rank = "B";
			break;
		case 5:
			rank = "C";
			break;
		case 6:
		default:
			rank = "D";
			break;
		}
		_RankLabel.text = rank;
	}
	
	int GetCoinCalc() {
		int basicExp = 100;
		float skillCoefficient = 10f / 10f;
		int expBase = 10;
		int comboPiont = SingletonMonoBehaviour<ComboLabel>.instance._ComboCountRecord;
		float comboCoefficient = 1.0f;
		// Same formula as GetExpCalc with a coefficient of 1: 2000 plus 100 per combo plus the
		// coin label count.
		int basicExpAns = (int)(( basicExp * 2 * skillCoefficient * expBase ) + ( comboPiont * comboCoefficient * basicExp ));
		return basicExpAns + SingletonMonoBehaviour<BattleCoinLabel>.instance._Count;
	}

	public void ShowResult ()
	{
		_PanelState = PanelState.BASIC_INFO;
		// Only the page state is set here; the page switch waits until the backward tween
		// finishes.
		_TweenPosition.PlayReverse();
		_TweenPosition.SetOnFinished(new EventDelegate.Callback(this.OnFinished));
	}

	public void ShowDrop ()
	{
		_PanelState = PanelState.DURABILITY;
		_TweenPosition.PlayReverse();
		_TweenPosition.SetOnFinished(new EventDelegate.Callback(this.OnFinished));
		// Slots 0 to 3 receive the main, sub, head and body equipment, and then each slot restarts
		// its display.
		durabilltyes[0].SetValue( UserDataManager.equipMain );
		durabilltyes[1].SetValue( UserDataManager.equipSub );
		durabilltyes[2].SetValue( UserDataManager.equipHead );
		durabilltyes[3].SetValue( UserDataManager.equipBody );
		foreach( var durability in durabilltyes )
		{
			durability.Restart();
		}
	}
	
	public void ShowProficiency ()
	{
		_PanelState = PanelState.PROFICIENCY;
		_TweenPosition.PlayReverse();
		_TweenPosition.SetOnFinished(new EventDelegate.Callback(this.OnFinished));

		var main = UserDataManager.equipMain;
		// Both slots start at 0 points. A weapon skill in _UserDataUp whose type equals the
		// equipment's master type then overrides that with the skill's point, and the last match
		// wins.
		_ProficiencyInfos[0].SetData(main != null ? main.GetUserWeaponSkill() : null, 0);
		_ProficiencyInfos[0].SetTexture(0);
		var sub = UserDataManager.equipSub;
		_ProficiencyInfos[1].SetData(sub != null ? sub.GetUserWeaponSkill() : null, 0);
		_ProficiencyInfos[1].SetTexture(1);
		foreach ( var proficiency in UserDataManager.instance._UserDataUp.t_user_weapon_skill ) {
			if(main != null)
			{
				MEquip m_equip = DatabaseHelper.GetMEquipById(main.equip_id.ToString());
				if ( proficiency.type == m_equip.type )
				{
					_ProficiencyInfos[0].SetData( main.GetUserWeaponSkill(), proficiency.point );
				}
			}
			if(sub != null)
			{
				MEquip m_equip = DatabaseHelper.GetMEquipById(sub.equip_id.ToString());
				if ( proficiency.type == m_equip.type )
				{
					_ProficiencyInfos[1].SetData( sub.GetUserWeaponSkill(), proficiency.point );
				}
			}
		}
	}

	public void LoadBattleMapScene() {
		SceneManager.LoadBattleMapScene();
	}

	public void OnFinished() {
		// Clearing the callbacks before playing forward stops the end of the forward tween from
		// calling OnFinished again.
		_TweenPosition.onFinished.Clear();
		_TweenPosition.PlayForward();
		switch ( _PanelState) {
		case PanelState.BASIC_INFO:
			_ResultPanel.SetActive( true );
			_DurabilityPanel.SetActive( false );
			_ProficiencyPanel.SetActive( false );
			_BtnResult.SetActive( false );
			_BtnDurability.SetActive( true );
			_BtnProficiency.SetActive( true );
			break;
		case PanelState.DURABILITY:
			_ResultPanel.SetActive( false );
			_DurabilityPanel.SetActive( true );
			_ProficiencyPanel.SetActive( false );
			_BtnResult.SetActive( true );
			_BtnDurability.SetActive( false );
			_BtnProficiency.SetActive( true );
			break;
		case PanelState.PROFICIENCY:
			_ResultPanel.SetActive( false );
			_DurabilityPanel.SetActive( false );
			_ProficiencyPanel.SetActive( true );
			_BtnResult.SetActive( true );
			_BtnDurability.SetActive( true );
			_BtnProficiency.SetActive( false );
			break;
		}
		// Repositions the button grid after hiding the button of the page now shown.
		_BtnsGrid.repositionNow = true;
		// Each page switch plays the next gauge step until StartDrop sets finished_geuge.
		if ( !finished_geuge ) {
			NextGeugeUp();
		}
	}
	public void CancelLevelGeugeUp() {
		var tweenSlider = _ExpSlider.gameObject.GetComponent<TweenSlider>();
		if ( tweenSlider != null ) {
			Destroy( tweenSlider );
		}
		// Reduces upGeuge to its last partial fill and shows it at once: 2.3 becomes 0.3, while
		// exactly 2.0 stops at 1.0, a full bar.
		while( upGeuge > 1 ) {
			upGeuge--;
		}
		_ExpSlider.value = upGeuge;
		GeugeUpCanceler.SetActive( false );
	}
	void NextGeugeUp() {
		GeugeUpCanceler.SetActive( false );
		
		// Above 1, one unit is used up and the bar tweens to full over 1 second, calling
		// StartLevelUp at the end; otherwise the bar restarts from 0 and tweens to the remainder.
		if( upGeuge > 1 ) {
			upGeuge--;
			TweenSlider tween = TweenSlider.Begin(_ExpSlider.gameObject, 1.0f, 1.0f );
			tween.AddOnFinished( new EventDelegate.Callback(this.StartLevelUp) );
			GeugeUpCanceler.SetActive( true );
		} else {
			_ExpSlider.value = 0.0f;
			TweenSlider.Begin(_ExpSlider.gameObject, 1.0f, upGeuge );
		}
	}
	
	void StartLevelUp() {
		GeugeUpCanceler.SetActive( false );
		_LevelUpFx.SetActive( true );
		var tweenSlider = _ExpSlider.gameObject.GetComponent<TweenSlider>();
		if ( tweenSlider != null ) {
			// Removing the callback stops a later run of the tween on the slider from triggering
			// another level-up.
			tweenSlider.RemoveOnFinished( new EventDelegate( this.StartLevelUp ) );
		}

		NextGeugeUp();
	}
	
	void StartDrop() {
		// Shows the grid's first child, scales it from zero to full over 0.1 s after a 1 s delay,
		// and stops further gauge steps.
		var _ResultDrop = _Grid.transform.GetChild( 0 ).gameObject;
		_ResultDrop.SetActive( true );
		_ResultDrop.transform.localScale = Vector3.zero;
		// いったんスケールを縮小して
		TweenScale.Begin(_ResultDrop, 0.1f, new Vector3( 1, 1, 1 )).delay = 1.0f;
		finished_geuge = true;
	}
}
