/*
 * Shows the local player's combo counter and keeps it in sync. AddCombo raises the count,
 * refreshes the timeout, updates the record and total, writes the label text, works out a stepped
 * scale and replays the tweens. Update counts the timeout down and calls HideCombo, which zeroes
 * the count and plays the slide-down tween. The ComboCount setter copies each value into the local
 * player. The subscription made in Start sends each new value to the other clients over a Photon
 * RPC.
 */
using UnityEngine;
using UniRx;
using System;
using System.Collections.Generic;

/// <summary>
/// comboを表示するためのクラス
/// </summary>
public class ComboLabel : SingletonMonoBehaviour<ComboLabel>
{
	/// <summary>
	/// Seconds without a new hit before Update hides the combo. Awake also copies this value into
	/// the background scale tween's duration, so that tween spans the same window.
	/// </summary>
	[SerializeField]
	private float _Timeout = 5;              // 何も攻撃を受けなかったら自動で0にする時間
	[SerializeField]
	private int _ComboCount;                // 攻撃された回数
	/// <summary>
	/// The record only rises, and only in AddCombo. _TotalHitCount adds every increment and is
	/// never reduced here; HideCombo only zeroes ComboCount.
	/// </summary>
	public	int _ComboCountRecord;         // comboの記録
	private float _CurTime;                 // 現在自動で0化するまでの時間
	public int _TotalHitCount;				// トータルのコンボ数
	private UILabel _UILabel;               // uiシーンで表示するラベル

	[SerializeField]
	bool _Deb;

	/// <summary>
	/// The setter copies each value into the local player's _CurrentComboCnt when one exists. The
	/// Start subscription also sees the change and sends it to the other clients.
	/// </summary>
	public int ComboCount
    {
        get { return _ComboCount; }
        set
        {
            _ComboCount = value;
            if(PlayerCharacter.LocalPlayer != null)
            {
                PlayerCharacter.LocalPlayer._CurrentComboCnt = _ComboCount;
            }
        }
    }
	[SerializeField]
	List<UITweener> _UITweenerList = new List<UITweener>();	// 使用するUITweenerのリスト
	TweenPosition _TweenPositionComboEnd;   // combo終了時に下にさげるやつ
	TweenScale _TweenScaleBG;               // bgの四角いやつを大きくしたり小さくちぢめたり
	[SerializeField]
	float			_RootScaleStartRatio = 0.75f;	// 再生開始時のスケール
	[SerializeField]
	float           _RootScaleEndRatio = 1.0f;	// combo数に応じた基礎倍率(親の倍率)
	[SerializeField]
	float           _ComboScaleAddRatio = 0.25f;    // combo数に応じた加算倍率(子の倍率)

	[SerializeField]
	int             _ComboCntToScale = 10;          // 設定したcombo数に応じてスケールを加算する
	[SerializeField]
	int             _MaxComboToScale = 50;          // 上記の加算を止めるcombo数


	/// <summary>
	/// Start and end scales that Play writes into _TweenScaleByComboCont. AddCombo recomputes both
	/// from the current count.
	/// </summary>
	Vector3         _ScaleByComboContFrom;           // 親
	Vector3         _ScaleByComboContTo;             // 子
	TweenScale      _TweenScaleByComboCont;		// 親子の2段階スケールを表現するもの


	/// <summary>
	/// The tweeners and the label are looked up before the object is hidden. The first display
	/// comes when AddCombo reactivates the object, which runs OnEnable and so Play.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		_UITweenerList.AddRange( GetComponentsInChildren<UITweener>() );

		// このUIのコンポーネントをsearchして入れる
		_UILabel = transform.Find("Combo/Label").GetComponent<UILabel>();
		gameObject.SetActive(false);
		_TweenPositionComboEnd = GetComponent<TweenPosition>();
		_TweenScaleByComboCont = GetComponent<TweenScale>();
		_TweenScaleBG = transform.Find("Combo/bg_parent").GetComponent<TweenScale>();
		_TweenScaleBG.duration  = _Timeout;
		this.ComboCount = 0;

		_ScaleByComboContFrom = Vector3.one;
	}
	/// <summary>
	/// ObserveEveryValueChanged polls ComboCount once per frame. Several changes within one frame
	/// produce one sync carrying the latest value. The subscription is disposed together with this
	/// GameObject.
	/// </summary>
	void Start ()
	{
		// 値が変わったら実行、値が変わるまでは実行されない
		this.ObserveEveryValueChanged(combo => combo.ComboCount)
			.Subscribe(cnt => {

				CallOnComboCountSync();

			})
			.AddTo(this.gameObject);
	}
	
	/// <summary>
	/// Copies the current from/to scales into the combo tween, then restarts every listed tweener
	/// except the end position tween. That tween is rewound and disabled, so the label stays at its
	/// start position until HideCombo plays it.
	/// </summary>
	void Play()
	{
		// スケールの起点
		_TweenScaleByComboCont.from = _ScaleByComboContFrom;
		_TweenScaleByComboCont.to = _ScaleByComboContTo;

		for (int i = 0; i < _UITweenerList.Count; i++)
		{
			// 0フレーム後にアニメを始めるとアニメ実行結果が戻るバグ回避
			if( _UITweenerList[i] != _TweenPositionComboEnd )
			{
				_UITweenerList[i].ResetToBeginning();
				_UITweenerList[i].PlayForward();
			}
		}

		_TweenPositionComboEnd.ResetToBeginning();
		_TweenPositionComboEnd.enabled = false;
	}
	void OnEnable()
	{
		// 有効化した順番で再生されると同庫が出ないようにここで再生する
		Play();
	}
	
	// Update is called once per frame
	void Update()
	{
		// Only AddCombo sets _CurTime above zero. The hide fires once per timeout, because the
		// counter stops decreasing once it reaches zero or below.
		if (_CurTime > 0)
		{
			_CurTime -= Time.deltaTime;

			if (_CurTime <= 0 )
			{
				// 現在時間を超えたらcomboを非表示にする
				HideCombo();
			}
		}
		
		// デバッグコード
		if( _Deb )
		{
			// Inspector toggle: it hides the combo once and then clears itself.
			HideCombo();
			_Deb = false;
		}
	}

	void CallOnComboCountSync()
	{
		// Sends the count to the other clients. It reads LocalPlayer without a null check, so it
		// assumes a local player exists whenever the count changes.
		PlayerCharacter.LocalPlayer.photonView.RPC("OnComboCountSync", PhotonTargets.Others, ComboCount);
	}

    // 攻撃があったらcombo数を増やす
    public void AddCombo(PlayerCharacter player, float skillChargeRate = 1.0f)
    {
        // Hits credited to any other player are ignored, so only the local player's combo is
        // counted, shown and synced.
        if (player != PlayerCharacter.LocalPlayer) return;

        // 残り時間をリセット
        _CurTime = _Timeout;

		// The increment is combo_up_ratio truncated to an int. A ratio of 1.5 adds 1, and a ratio
		// below 1 adds 0, yet the timer, label and animation are still refreshed.
		int comboCnt = (int)(( 1.0f ) * player._SkillRelatedInfo.combo_up_ratio );
        this.ComboCount += comboCnt;
		_TotalHitCount += comboCnt;
        player._CurrentComboCnt = ComboCount;

		// 最大comboと比較して、大きかったら最大comboを更新
		if (this.ComboCount > this._ComboCountRecord)
		{
			this._ComboCountRecord = this.ComboCount;
		}

		_UILabel.text = ComboCount.ToString();			// 表示
		// Activating an inactive object runs OnEnable and therefore Play. The explicit Play below
		// covers the case where the object is already active.
		gameObject.SetActive(true);						// 有効化

        int comboCntNow = ComboCount;
        // スケールを調整するcomboレベルを超えていたら最大値にリセット
        if (comboCntNow > _MaxComboToScale)
        {
            comboCntNow = _MaxComboToScale;
        }

		// 通常時の基礎スケール
		float scale = 1.0f;

		// 調整
		// 指定のcomboレベル毎に一定数スケールを大きくして調整
		int comboCntLevel = comboCntNow / _ComboCntToScale;
		float addVal = _ComboScaleAddRatio;  // 10comboつく事にスケールにプラスする値
		scale += ( comboCntLevel ) * addVal;

		// With the defaults (step 10, cap 50, add 0.25), a count of 37 gives level 3 and scale
		// 1.75, so the tween runs from 1.3125 to 1.75. Any count above 50 is capped to level 5,
		// which gives scale 2.25.
		_ScaleByComboContFrom = Vector3.one * scale * _RootScaleStartRatio;
		_ScaleByComboContTo = Vector3.one * scale * _RootScaleEndRatio;
		
		Play();

		// combo数を更新したらクエストに伝える
		FreeQuestManager.instance.CheckHitNum(ComboCount);
	}

	// compbo全部消す
	public void HideCombo()
	{
		// Zeroing the count leads to a sync on the next poll. The object stays active while the
		// end position tween slides it away.
		this.ComboCount = 0;
		_TweenPositionComboEnd.ResetToBeginning();
		_TweenPositionComboEnd.PlayForward();
	}

	/// <summary>
	/// デバッグ用Gizumo描画
	/// </summary>
	void OnDrawGizmos()
	{
		// Draws a red cross, two units wide and two units tall, at the object's position in the
		// Scene view.
		Gizmos.color = Color.red;
		Gizmos.DrawLine(this.transform.position + Vector3.up, this.transform.position - Vector3.up);
		Gizmos.DrawLine(this.transform.position + Vector3.right, this.transform.position - Vector3.right);
	}
}
