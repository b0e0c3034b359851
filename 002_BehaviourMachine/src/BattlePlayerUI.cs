/*
 * Keeps a battle HUD panel in sync with one player's level, name and HP. RegisterPlayer watches
 * the player's hp and refreshes the labels and slider whenever it changes, and it ties that
 * subscription's lifetime to the player's seed object.
 */
using UnityEngine;
using UniRx;

public class BattlePlayerUI : LordaVik {
    public PlayerCharacter _player;
	[HideInInspector]
	public int _orderNum;

	[SerializeField]
	private UILabel lvLabel;
	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UILabel nowHpLabel;
	[SerializeField]
	private UILabel maxHpLabel;
	[SerializeField]
	private UISlider hpSlider;
	[SerializeField]
	private SetChat setChat;

    void Start() {
        	setChat.gameObject.SetActive(false);
    }

    public void RegisterPlayer(PlayerCharacter player) {
        _player = player;
        // UniRx checks the value every frame and also emits the first value, so the labels fill as
        // soon as a player is registered.
        _player.ObserveEveryValueChanged(p => p._BattleParam.hp)
            .Subscribe(hp => {
                UpdateCharacterLabel();
            }).AddTo(_player.seed);
    }

    void UpdateCharacterLabel () {
        if(this._player.seed == null) {
            return;
        }

        var lv = this._player.GetLevel ();
        var nameStr = this._player.seed.playerName;
        var nameStrDouble = nameStr != null ? nameStr.Split ('\n') : null;
        if (nameStr != null && !nameStr.Equals(this.nameLabel.text)) {
            this.lvLabel.text = lv.ToString ();
            // A name such as "A\nB" shows only "B"; a name without a newline shows whole.
            if (nameStrDouble.Length == 2) {
                this.nameLabel.text = nameStrDouble [1];
            } else {
                this.nameLabel.text = nameStrDouble [0];
            }
            this.maxHpLabel.text = "/ " + ( float.IsNaN( this._player.HpMax ) ? string.Empty : ((int)this._player.HpMax).ToString());
        }
        this.nowHpLabel.text = float.IsNaN ( this._player.Hp ) ? string.Empty : ((int)this._player.Hp).ToString ();
        // For example, Hp 30 and HpMax 120 set the slider to 0.25.
        this.hpSlider.value = this._player.Hp / this._player.HpMax;
    }

	public void DeactivateBottomArea()
	{
		this.hpSlider.gameObject.SetActive (false);
		// Hides the current-HP label's grandparent, and with it that label's row.
		this.nowHpLabel.transform.parent.parent.gameObject.SetActive (false);
	}

		void OnDisable(){
			this.setChat.gameObject.SetActive(false);
		}
}
