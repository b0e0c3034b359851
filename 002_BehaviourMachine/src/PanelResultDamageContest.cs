/*
 * Fills the damage-contest result panel with up to four player names, each player's share of the
 * room's total damage as an animated bar, and the current and best damage for the room and for the
 * player. SetInit only sets a state. The next Update runs Init once and clears that state, so the
 * work happens in the frame loop and repeats only if SetInit is called again.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelResultDamageContest : MonoBehaviour {
	enum DamageContestResultState {
		none,
		init,
	};
	public List<UILabel> playerNameLabelList;
	public List<UISlider> playerSliderList;
	public List<UILabel> playerPercentageLabelList;
	public GameObject multiDamageNewRecordEffect;
	public GameObject singleDamageNewRecordEffect;
	public UILabel nowMultiDamageLabel;
	public UILabel bestMultiDamageLabel;
	public UILabel nowPersonalDamageLabel;
	public UILabel bestPersonalDamageLabel;
	public PanelNewResult panelNewResult;
	public BoxCollider panelResultDamaconCollider;

	DamageContestResultState damaconResultState;

	void Update() {
		switch( damaconResultState ) {
		case DamageContestResultState.none:
			break;
		case DamageContestResultState.init:
			damaconResultState = DamageContestResultState.none;
			Init();
			break;
		}
	}

	/// <summary>
	/// The panel collider is disabled first and is re-enabled by SetDamageLabel's delayed callback.
	/// </summary>
	void Init () {
		panelResultDamaconCollider.enabled = false;
		SetPlayerName();
		SetDamageLabel();
		SetDamagePercentage();
		panelNewResult.StartActiveTimer(4);
	}

	void SetDamagePercentage() {
		var dict = BattleStage.instance.roomDamageDic;
		foreach( var pair in dict ) {
			Debug.LogError( pair.Key + " : " + pair.Value );
		}
		// Shares are divided by the sum over all dictionary entries, not just slots 1 to 4:
		// damages of 300 and 100 give a total of 400, so the shares are 0.75 and 0.25.
		var total = 0L;
		foreach( var damage in dict.Values ) {
			total += damage.ToLong();
		}
		// Slot i shows dictionary key i + 1; a missing or empty entry clears the label and leaves
		// the bar at 0.
		for( int i=0;i<4; i++ ) {
			string damageStr;
			dict.TryGetValue( i + 1, out damageStr );
			if( !string.IsNullOrEmpty( damageStr ) ) {
				long damage = damageStr.ToLong();
				var percent = (float)damage / total;
				playerSliderList[i].value = 0;
				playerPercentageLabelList[i].text = "0%";
				PlayPercentageAnimation( i, percent );
			} else {
				playerSliderList[i].value = 0;
				playerPercentageLabelList[i].text = string.Empty;
			}
		}
	}
	void PlayPercentageAnimation ( int number, float percent ) {
		// Tweens from 0 to the share over 1 second; the label truncates, so 0.756 shows 75%.
		LeanTween.value( playerSliderList[number].gameObject, ( n ) => {
			playerSliderList[number].value = n;
			playerPercentageLabelList[number].text = ( (int)(n * 100) ).ToString() + "%"; 
		}, 0, percent, 1F )
		.setOnComplete( () => {
		});
	}
	/// <summary>
	/// パネルに名前をセットする
	/// </summary>
	void SetPlayerName() {
		// 0 ~ 3
		var dict = BattleStage.instance.roomDamageNameDic;
		for( int i=0;i<4; i++) {
			string name;
			dict.TryGetValue( i + 1, out name );
			if( !string.IsNullOrEmpty( name ) ) {
				// CRLF is removed before LF so that a Windows line break is removed as a pair.
				playerNameLabelList[i].text = name.Replace( "\r\n", string.Empty ).Replace( "\n", string.Empty );
			} else {
				playerNameLabelList[i].text = string.Empty;
			}
		}
	}

	void SetDamageLabel () {
		var damacon = UserDataManager.instance._Damacon;
		// On a null record the method returns before the delayed callback is set up, so the
		// collider that Init disabled stays off.
		if( damacon == null ) {
			Debug.LogError( "PanelResultDamacon damacon is null" );
			return;
		}
		nowMultiDamageLabel.text = BattleStage.instance.totalRoomDamage.ToString();
		bestMultiDamageLabel.text = damacon.room.old_max.ToString();
		nowPersonalDamageLabel.text = BattleStage.instance._playerOwn._TotalAttackDamage.ToString();
		bestPersonalDamageLabel.text = damacon.single.old_max.ToString();
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(1, () => {
			var newRecord = false;
			if( damacon.room.old_max < damacon.room.new_max ) {
				multiDamageNewRecordEffect.SetActive( true );
				newRecord = true;
			}
			if( damacon.single.old_max < damacon.single.new_max ) {
				singleDamageNewRecordEffect.SetActive( true );
				newRecord = true;
			}
			// With a new record, the collider comes back one wait later than without one.
			if( !newRecord ) {
				panelResultDamaconCollider.enabled = true;
			}else {
				SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(1, () => {
					panelResultDamaconCollider.enabled = true;
				});
			}
		} );
	}

	public void SetInit () {
		damaconResultState = DamageContestResultState.init;
	}
}
