/*
 * Moves a target object in local X/Y from `from` to `to` over `time` seconds, and for a scenario
 * character also changes its height along an easing curve. The caller fills the public fields,
 * then calls Execute to start the run. Update interpolates the position linearly each frame and
 * adds the easing's returned increment to the height. When the time has passed, or ForceFinish is
 * called, Finish snaps to the end position and height, adjusts the character's animation stack and
 * fires the finish callbacks once. With autoDestroy set, Finish also removes the component.
 */
using UnityEngine;
using System;

/**
 * @class   CharacterMover
 * @desc    キャラクタ移動
 */
public class CharacterMover : MonoBehaviour
{
    public GameObject target;          //!<移動させるCharacter
    public bool isRunning;             //!<イージング実行中かどうか
    public bool autoDestroy = true;    //!<終了時に自分に破壊するか

    public Vector3 to;                  //!<移動先のポジション
    public float height;                //!<飛んでく高さ
    public Easing.EasingType heightEasingType;
    public float time;                  //!<タイム
    public bool motionRemove;           //!<スタックを戻さないかどうか
    public bool motionInit;             //!<遷移終了時にスタックをクリアするかどうか

	private float _timecount;           //!<カウント

    /// <summary>
    /// Start point of the move; Execute does not set it, so it must be assigned before the run.
    /// </summary>
    public Vector3 from;

    private float startHeight;       //!<開始時の高さ
    private bool destroyflag;      //!<破壊されたかどうか
    private Easing height_easing;     //!<高さのイージング
    private Action finishCallback;
    private ScenarioCharacter character;

    /**
     * @fn     DestroyFlag
     * @brief  DestroyFlagを返す
     */
    public bool DestroyFlag
    {
        get { return destroyflag; }
    }

	#region event method
	void Awake()
	{
	    this.finishCallback = null;
	}
	#endregion

	#region public method
	/**
     * @fn     Execute
     * @brief  実行
     */
	public void Execute()
    {
        isRunning = true;
        _timecount = 0.0f;

        // ポジション取得
        this.character = target.GetComponent<ScenarioCharacter>();
        // Only a ScenarioCharacter target gets the height motion; its base height is kept so
        // Finish can land exactly at startHeight + height.
        if(character)
        {
            startHeight = character.height;
        }
        height_easing = Easing.create(heightEasingType, time, height);
    }

    /**
     * @fn     Update
     * @brief  更新
     */
    void Update()
    {
        if (isRunning)
        {
            _timecount += Time.deltaTime;

            // The comparison is strict, and with time 0 the first frame's deltaTime already
            // exceeds it, so the move ends on the first Update.
            if (_timecount > time)
            {
                // 終了
                Finish();
            }
            else
            {
                float rate = _timecount / time;
                // Position is linear in time: from (0,0) to (4,0) with time 2 and 0.5 s elapsed
                // gives rate 0.25 and position (1,0); the z of the Vector3 values is dropped.
                Vector2 vec = from + (to - from) * rate;
                float height_addition = 0.0f;
                if(height != 0.0f)
                {
                    height_addition = height_easing.Update();
                }

                // 移動対象がシナリオキャラクターだったらローカル座標を移動させる
                if (character != null)
                {
                    character.getTransform().SetLocalPositionXY(vec);
                    character.height += height_addition;
                }
                else
                {
                    target.transform.SetLocalPositionXY(vec);
                }
            }
        }
    }

    /**
     * @fn     Finish
     * @brief  終了時の処理
     */
    private void Finish()
    {
        // 移動対象がシナリオキャラクターだったらローカル座標を移動させる
        if (character != null)
        {
            // 移動させるアニメーションがスタックされていたら戻す
            if (this.motionRemove)
            {
                this.character.animationLooper.BackStack();
            }

            // When both flags are set, the stack is stepped back first and then cleared.
            if(this.motionInit)
            {
                character.animationLooper.InitStack();
            }

            character.getTransform().SetLocalPositionXY(to);
            // The final height comes from the saved start rather than the summed easing steps, so
            // frame timing cannot leave it off target.
            character.height = startHeight + height;
        }
        else
        {
            target.transform.SetLocalPositionXY(to);
        }

        // The callback is cleared after it runs, so the OnDestroy call below does not run it a
        // second time.
        if(finishCallback != null)
        {
            finishCallback();
            finishCallback = null;
        }

        isRunning = false;

        if( autoDestroy == true)
        {
            OnDestroy();
        }
    }

    /**
     * @fn    ForceFinish()
     * @brief 強制的に終了させる
     */
    public void ForceFinish()
    {
        // Runs the end steps even when no move is running; if Execute found no ScenarioCharacter,
        // it just places target at `to`.
        Finish();
    }

    /**
     * @fn     OnDestroy
     * @brief  破壊された時の処理
     */
    private void OnDestroy()
    {
        // Reached from Finish with the callback already cleared, or from Unity when the object is
        // destroyed mid-move, in which case pending callbacks still fire.
        if (this.finishCallback != null)
        {
            this.finishCallback();
        }
        this.destroyflag = true;
        Destroy(this);
    }

    /**
     * @fn     SetFinishCallBack()
     * @brief  終了時に呼び出されるコールバックをセットする
     * @param  callback 呼び出されるコールバック
     */
    public void SetFinishCallBack( Action callback )
    {
        // Callbacks combine with +=, so several can be registered; Awake starts the list empty.
        this.finishCallback += callback;
    }
	#endregion
}
