/*
 * Tracks a single touch each frame in LateUpdate and turns its world-space start, current and
 * previous positions into a delta, speed, distance, an angle measured clockwise from up, and 4-
 * and 8-way direction buckets that other code reads from the public fields and properties. Update
 * copies the input flag into the last-frame flag before LateUpdate recomputes it, which is what
 * gives isInputBegin and isInputEnd their one-frame edges. LateUpdate also counts down a button
 * cooldown, cancels input while any blocker object is active, and routes the Android back key
 * through shop, dialog, title-scene and stacked back-action cases. A coroutine started in Start
 * adds up idle time in town and battle scenes, shows a warning dialog and then forces a return to
 * the title scene.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// インプット管理クラス
/// </summary>
public class InputManager : SingletonMonoBehaviour<InputManager>
{
	/// <summary>
	/// Positions are in the world space of UICamera.currentCamera and are reset to zero whenever
	/// there is no touch or a blocker is active.
	/// </summary>
	public Vector3 _StartPos;
	public Vector3 _CurPos;
	public Vector3 _DeltaPos;
	public Vector3 _LastPos;
	public Vector3 _Direction;
	public float _Speed;
	public float _Distance;
	/// <summary>
	/// World-space distance from the start point that must be exceeded before _IsInputMoving turns
	/// true and _Degree is computed.
	/// </summary>
	public float _InputMoveThreshold;
	public bool _IsInputMoving;
	/// <summary>
	/// Written only through isInputInternal, so each false-to-true change also resets the idle
	/// timer.
	/// </summary>
	bool _IsInput;
	bool _IsInputLast;
	/// <summary>
	/// Cooldown length in seconds; SetButtonWait loads it into _ButtonWait, and LateUpdate counts
	/// that down to exactly 0.
	/// </summary>
	public float _ButtonWaitDef = 0.3f;
	public float _ButtonWait;
	/// <summary>
	/// While true, the idle coroutine stops adding elapsed time, so the timer holds its value.
	/// </summary>
	public bool _IsTouchTimerDisable;
	float _noTouchLimitTime = 900.0f; //タッチがない場合のオートログアウト(秒)
	/// <summary>
	/// Accumulated idle seconds, reset to 0 by a new touch or by the dialog close action.
	/// </summary>
	float _noTouchTimer;
	float _noTouchDialogDisplayedTime = 30.0f; //タッチがこの時間以下の場合にダイアログ表示する
	/// <summary>
	/// Epoch used only to turn DateTime.UtcNow into milliseconds for the idle-time gaps.
	/// </summary>
	DateTime _unixTimeStart = new DateTime(1970, 1, 1);

	/// <summary>
	/// Non-null while the idle warning dialog is open; the close action clears it so a later check
	/// can open a new one.
	/// </summary>
	parts_dialog_base _noTouchDialog;
	/// <summary>
	/// Becomes null when the 4-second close timer finishes, which the idle loop treats as the
	/// signal to close the dialog.
	/// </summary>
	Coroutine _noTouchDialogCloseTimer;

	/// <summary>
	/// 進行ブロッカー配置用リスト
	/// </summary>
	public List<GameObject> _GoBlockerList = new List<GameObject>();

	/// <summary>
	/// 通常は何もしない/ダイアログのみ/全部有効/有効終了中
	/// </summary>
	private AndroidBackButtonState androidBackButtonState = AndroidBackButtonState.all;
	public AndroidBackButtonState AndroidBackButtonState
	{
		get { return this.androidBackButtonState; }
	}

	//  AndroidBackButtonの挙動を多段階に制御するので、Listに保持していくよ
	//  アプリ終了のようなシーン間保持が必要な奴はShopButtonControllerのように、ラムダが設定された瞬間からこの処理が有効になるクラスに記述してやらんとあかんっぽ
	List<Action> _OnAndroidBackButtonList = new List<Action>();

	//---------------------------------------------
	// 戻るボタンで落ちるのを防ぐ
	// 全てのstate遷移後に呼び出してくだされ
	//---------------------------------------------
	public void SetAndroidBackState(AndroidBackButtonState androidBackButtonState)
	{
		this.androidBackButtonState = androidBackButtonState;
	}

	//---------------------------------------------
	// onAndroidBackButtonDelegateに返してほしい処理を渡す
	// 最初に全消し→Listに突っ込む
	// onAndroidBackButtonStateはすべて有効に設定する
	//---------------------------------------------
	public void SetAndroidBackButtonDelegate(Action backButtonDelegate)
	{
		// Resets to the base level: the stack is cleared and the state goes back to all, so the
		// back key then runs this single action.
		this.androidBackButtonState = AndroidBackButtonState.all;
		this._OnAndroidBackButtonList.Clear();

		if (backButtonDelegate != null)
		{
			this._OnAndroidBackButtonList.Add(backButtonDelegate);
		}
	}


	// 2段目以降はこちらを使う
	public void AddAndroidBackButtonDelegate(Action backButtonDelegate)
	{
		if (backButtonDelegate != null)
		{
			// Each push switches to end_only, so the back key runs only the top action and pops it
			// instead of running every stacked action.
			this._OnAndroidBackButtonList.Add(backButtonDelegate);

			//  中途で呼ばすわけにはいかないから終了処理のみ有効だよ
			this.androidBackButtonState = AndroidBackButtonState.end_only;
		}
	}

	//  Listの末尾に入っているものを削除する
	//  おそらく、次に大きい画面のListに戻るからアクションはnullにして大丈夫
	public void UnsetAndroidBackButtonDelegate()
	{
		//  1個はアプリの終了処理があるから絶対に消したくないの
		if (this._OnAndroidBackButtonList.Count >= 2)
		{
			this._OnAndroidBackButtonList.Remove(this._OnAndroidBackButtonList[this._OnAndroidBackButtonList.Count - 1]);
		}
	}

	/// <summary>
	/// Unlike Unset, this also removes the bottom entry and leaves the state unchanged.
	/// </summary>
	public void AndroidBackButtonDelegateClear()
	{
		this._OnAndroidBackButtonList.Clear();
	}


	/// <summary>
	///  商圏メニューが開いている状態から次のシーンへ遷移すると、DestroyされたMonoBehaviourに対してActionの参照が残る場合がある為
	///  タウンメニューが開いている状態を判別する際はこちらを使用する
	/// </summary>
	Action _TownMenuCloseAction;
	/// <summary>
	/// Passing null stops the back key from calling any town menu action.
	/// </summary>
	public void SetTownMenuCloseAction(Action townMenuCloseAction)
	{
		_TownMenuCloseAction = townMenuCloseAction;
	}

	/// <summary>
	/// _Angle runs 0 to 180 from screen up with no side, _Dot supplies the left/right sign, and
	/// _Degree combines them into the range 0 up to 360 clockwise.
	/// </summary>
	public float _Angle;
	public float _Dot;
	public float _Degree;
	public DirMode4 _DirMode4;
	public DirMode8 _DirMode8;
	/// <summary>
	/// Members run clockwise from up; error is returned only when _Degree falls in none of the
	/// sectors.
	/// </summary>
	public enum DirMode4
	{
		up,
		right,
		down,
		left,
		error,
	}
	public enum DirMode8
	{
		up,
		right_up,
		right,
		right_down,
		down,
		left_down,
		left,
		left_up,
		error,
	}

	/// <summary>
	/// Setter only: assigning the current value does nothing, and only a change to true clears the
	/// idle timer, so a held touch resets it once, not every frame.
	/// </summary>
	bool isInputInternal
	{
		set
		{
			if (value != this._IsInput)
			{
				this._IsInput = value;
				if (this._IsInput)
				{
					this._noTouchTimer = 0;
				}
			}
		}
	}

	public bool isInput
	{
		get { return this._IsInput; }
	}

	/// <summary>
	/// True between the LateUpdate that sees the release and this object's next Update, which
	/// copies _IsInput into _IsInputLast.
	/// </summary>
	public bool isInputEnd
	{
		get { return !this._IsInput && this._IsInputLast; }
	}

	public bool isInputBegin
	{
		get { return this._IsInput && !this._IsInputLast; }
	}

	public DirMode4 dirMode4
	{
		get
		{
			// Eight 45-degree slices are paired: up covers 0–45 and 315–360, right 45–135, down
			// 135–225, left 225–315; e.g. _Degree 100 is slice 2 and gives right.
			for (int i = 0; i < 8; i++)
			{
				if (i * 45.0f <= this._Degree && this._Degree < (i + 1) * 45.0f)
				{
					if (i == 0 || i == 7)
					{
						return DirMode4.up;
					}
					if (i == 1 || i == 2)
					{
						return DirMode4.right;
					}
					if (i == 3 || i == 4)
					{
						return DirMode4.down;
					}
					if (i == 5 || i == 6)
					{
						return DirMode4.left;
					}
				}
			}
			return DirMode4.error;
		}
	}

	public DirMode8 dirMode8
	{
		get
		{
			// Sixteen 22.5-degree slices are paired so each direction spans 45 degrees: up covers
			// 0–22.5 and 337.5–360; e.g. _Degree 200 is slice 8 (180–202.5) and gives down.
			for (int i = 0; i < 16; i++)
			{
				if (i * 22.5f <= this._Degree && this._Degree < (i + 1) * 22.5f)
				{
					if (i == 0 || i == 15)
					{
						return DirMode8.up;
					}
					if (i == 1 || i == 2)
					{
						return DirMode8.right_up;
					}
					if (i == 3 || i == 4)
					{
						return DirMode8.right;
					}
					if (i == 5 || i == 6)
					{
						return DirMode8.right_down;
					}
					if (i == 7 || i == 8)
					{
						return DirMode8.down;
					}
					if (i == 9 || i == 10)
					{
						return DirMode8.left_down;
					}
					if (i == 11 || i == 12)
					{
						return DirMode8.left;
					}
					if (i == 13 || i == 14)
					{
						return DirMode8.left_up;
					}
				}
			}
			return DirMode8.error;
		}
	}

	public bool isButtonWaitReady
	{
		get
		{
			// An exact comparison works because LateUpdate clamps any negative remainder to 0.
			return this._ButtonWait == 0.0f;
		}
	}

	public void SetButtonWait()
	{
		this._ButtonWait = this._ButtonWaitDef;
	}

	/// <summary>
	/// 無操作時間を監視し、タイムオーバーで強制的に通信切断
	/// </summary>
	/// <returns></returns>
	IEnumerator CheckNoTouchTimer()
	{
		// A prevTime of 0 means no reference yet; it is reset whenever checking stops, so time
		// spent in other scenes or offline is not counted.
		double prevTime = 0;
		// Elapsed time comes from wall-clock UtcNow, not from adding checkSpan, so a long frame
		// still counts in full.
		float checkSpan = 0.5f;
		Action dialogCloseAction = () =>
		{
			this._noTouchDialog = null; //参照を切る必要あり。他のダイアログを操作できなくなる
			this._noTouchTimer = 0;
			SceneManager.LoadTitleScene();
			DialogManager.CloseAll();
		};

		while (true)
		{

			bool checkScene = false;

			//タウンシーン/バトルシーン/バトルマップシーンでチェックして、強制的にタイトルへ戻す
			if (SceneManager._isTownScene || SceneManager._isBattleScene || SceneManager._isBattleMapScene)
			{
				if (!PhotonNetwork.offlineMode)
				{
					checkScene = true;
				}
				else
				{
					prevTime = 0;
				}
			}
			else
			{
				prevTime = 0;
			}

			if (checkScene)
			{
				double now = DateTime.UtcNow.Subtract(this._unixTimeStart).TotalMilliseconds;

				if (prevTime == 0)
				{
					// The first checked pass after a reset adds zero elapsed time.
					prevTime = now;
				}
				if (this._IsTouchTimerDisable == false)
				{
					// Milliseconds to seconds: a 500 ms gap adds 0.5 to the timer.
					this._noTouchTimer += (float)((now - prevTime) / 1000.0);
				}

				// With the defaults 900 and 30 the warning appears once idle time exceeds 870
				// seconds; the null check keeps it from reopening on every pass.
				if (this._noTouchTimer > (this._noTouchLimitTime - this._noTouchDialogDisplayedTime) && this._noTouchDialog == null)
				{
					DialogManager.CloseAll();
					this._noTouchDialog = DialogManager.OpenDialogNoButton("注意", "15分間ゲーム操作が無かった為、\nゲームアプリとの通信を切断しました。\n\nタイトル画面に戻ります。", dialogCloseAction);
					this._noTouchDialogCloseTimer = StartCoroutine(NoTouchDialogCloseTimer()); //指定秒以降にダイアログは強制的に消す
				}
				else if (this._noTouchDialogCloseTimer == null && this._noTouchDialog != null)
				{
					//タッチ操作の為にダイアログが閉じられた場合の処理
					//強制的にダイアログを閉じる
					this._noTouchDialog.Close(false);
					// Reached once NoTouchDialogCloseTimer has nulled its handle, about 4 seconds
					// after the dialog opened plus up to one 0.5-second check.
					dialogCloseAction();
				}
				// Advancing prevTime on every checked pass keeps each addition to the gap since
				// the last check, even while the timer is disabled.
				prevTime = now;
			}
			yield return new WaitForSeconds(checkSpan);
		}
	}

	IEnumerator NoTouchDialogCloseTimer()
	{
		yield return new WaitForSeconds(4.0f);
		// Stopping this coroutine and nulling its handle is what lets the idle loop see that the 4
		// seconds have passed.
		this.StopCountNoTouchDialogCloseTimer();
	}

	void StopCountNoTouchDialogCloseTimer()
	{
		this.StopCoroutine(this._noTouchDialogCloseTimer);
		this._noTouchDialogCloseTimer = null;
	}

	void Start()
	{
		// The idle loop has no exit condition and runs for this object's lifetime.
		StartCoroutine(CheckNoTouchTimer());
	}

	void Update()
	{
		this._IsInputLast = this._IsInput;
	}

	private void LateUpdate()
	{
		// Counts the cooldown down by frame time and clamps it at 0; e.g. 0.3 with 0.016-second
		// frames reaches 0 after 19 frames.
		if (this._ButtonWait > 0.0f)
		{
			this._ButtonWait -= Time.deltaTime;
		}

		if (this._ButtonWait < 0.0f)
		{
			this._ButtonWait = 0.0f;
		}

		// Any active blocker cancels input and returns early, which skips back-key handling and
		// leaves delta, speed and direction fields at last frame's values.
		for (int i = 0; i < this._GoBlockerList.Count; i++)
		{
			if (this._GoBlockerList[i].activeSelf)
			{
				this._StartPos = Vector3.zero;
				this._CurPos = Vector3.zero;
				this._LastPos = Vector3.zero;
				this.isInputInternal = false;
				return;
			}
		}

		//------------------------------------------------------------------
		// Android戻るボタン処理
		//------------------------------------------------------------------
		//  戻る用のボタンが押されたら
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			//  ショップが開いてて、チュートリアル中じゃなくて、ダイアログがなかったら
			if (SingletonMonoBehaviour<ItemShop>.instance.shopRoot.activeSelf == true && UserDataManagerBase.t_user.isTutorialUser == false && SingletonExecInEdit<DialogManager>.instance._DialogList.Count == 0)
			{
				// Cases are checked in order and the first four return, so the stacked actions and
				// the town menu action run only when none of them match.
				SingletonMonoBehaviour<ItemShop>.instance.onBackButton();
				return;
			}
			else if (SingletonMonoBehaviour<ItemShop>.instance.shopRoot.activeSelf == true && UserDataManagerBase.t_user.isTutorialUser == false && SingletonExecInEdit<DialogManager>.instance._DialogList.Count != 0 && this._OnAndroidBackButtonList.Count == 0)
			{
				SoundManager.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
				DialogManager.Close();
				return;
			}
			else if (DialogManager.gLastCreateSortDialog != null)
			{
				//  戻りたい
				DialogManager.gLastCreateSortDialog.OnClose();
				return;
			}
			else if (SceneManager._isTitleScene == true && SingletonExecInEdit<DialogManager>.instance._DialogList.Count == 0)
			{
				//  タイトル画面でダイアログ開いてなかったら
				SoundManager.instance.PlaySE(1, 2, 0f, false, -1, 0.05f);
				// At the title scene with no dialogs open, Application.Quit runs only after
				// confirmation; the second button closes the last created dialog.
				DialogManager.OpenDialogTwoButton("アプリ休止", "ソウルアームズは\nバックグラウンド状態になります。\nよろしいですか？\n",
					"はい", "いいえ", () =>
					{
						SoundManager.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
						Application.Quit();
					}, () =>
					{
						SoundManager.instance.PlaySE(1, 2, 0f, false, -1, 0.05f);
						DialogManager.gLastCreatedDialog.Close(false);
					}, null);
				return;
			}

			// 特定の条件無しで動作させたい時に使用 -------------------------
			else if (this._OnAndroidBackButtonList.Count > 0)
			{
				switch (this.androidBackButtonState)
				{
					case AndroidBackButtonState.none: //  戻るボタンは何もしないよ

						break;
					case AndroidBackButtonState.all:  //  ストックしている全部の戻るデリゲートを返します
						// Iterating a copy lets an action change the list without breaking the
						// loop.
						Action[] backButtonArray = this._OnAndroidBackButtonList.ToArray();
						foreach (var backButton in backButtonArray)
						{
							backButton();
						}
						break;
					case AndroidBackButtonState.end_only:  //  末端の戻るボタン処理を返します。ダイアログ表示中でなければ全部有効に戻します
						if (SingletonExecInEdit<DialogManager>.instance._DialogList.Count == 0)
						{
							this.androidBackButtonState = AndroidBackButtonState.all;
						}

						// Runs the top action and pops it; with a single entry Unset leaves it in
						// place.
						this._OnAndroidBackButtonList[this._OnAndroidBackButtonList.Count - 1]();

						//  この後に別の戻るボタンが入ったり、消されたりはしないと思うのでUnsetしておきました
						this.UnsetAndroidBackButtonDelegate();
						break;
					default:
						break;
				}
			}

			// 特定のダイアログを閉じる ---------------------
			if (this._TownMenuCloseAction != null && UserDataManagerBase.t_user.isTutorialUser == false && TutorialManager.IsTutorial() == false)
			{
				// Runs after the stack handling in the same key press, whenever no earlier case
				// returned.
				this._TownMenuCloseAction();
			}

		}
		//------------------------------------------------------------------

		if (Input.touchCount > 0)
		{
			// Only touch 0 is tracked; on Began all three positions are set to the same point, so
			// delta and distance start at zero.
			if (Input.GetTouch(0).phase == TouchPhase.Began)
			{
				this._StartPos = UICamera.currentCamera.ScreenToWorldPoint(Input.GetTouch(0).position);
				this._CurPos = this._StartPos;
				this._LastPos = this._CurPos;
				this.isInputInternal = true;
			}
			else
			{
				this._CurPos = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
				this.isInputInternal = true;
			}
		}
		else
		{
			// No touch: positions are zero, so distance and direction are zero and _IsInputMoving
			// ends false.
			this._StartPos = Vector3.zero;
			this._CurPos = Vector3.zero;
			this._LastPos = Vector3.zero;
			this.isInputInternal = false;
		}

		this._DeltaPos = this._CurPos - this._LastPos;
		this._Speed = this._DeltaPos.magnitude;
		this._Distance = Vector3.Distance(this._StartPos, this._CurPos);
		this._Direction = this._CurPos - this._StartPos;
		this._Angle = Vector3.Angle(Vector3.up, this._Direction);
		this._Dot = Vector3.Dot(Vector3.right, this._Direction);

		if (this.isInput)
		{
			// Strictly greater: a drag exactly at the threshold still counts as not moving.
			if (this._Distance > this._InputMoveThreshold)
			{
				this._IsInputMoving = true;
			}
			else
			{
				this._IsInputMoving = false;
			}
		}
		else
		{
			this._IsInputMoving = false;
		}

		if (this._IsInputMoving)
		{
			if (this._Dot < 0.0f)
			{
				// The left side mirrors the angle: 90 degrees from up on the left gives _Degree
				// 270.
				this._Degree = 360.0f - this._Angle;
			}
			else
			{
				this._Degree = this._Angle;
			}
		}
		else
		{
			// Not moving reports 0, which both direction properties map to up.
			this._Degree = 0;
		}

		if (Input.touchCount > 0)
		{
			// The last position advances only while touching, so next frame's _DeltaPos is one
			// frame of movement.
			this._LastPos = this._CurPos;
		}

		this._DirMode8 = this.dirMode8;
		this._DirMode4 = this.dirMode4;
	}
}
