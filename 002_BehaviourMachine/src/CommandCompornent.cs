/*
 * Base class for scenario commands that run one after another as components on one GameObject.
 * StartCommandChain links that object's command components in component order through nextCommand,
 * disables them and executes the first. Execute calls OnInit at once; a true result finishes the
 * command inside the same call, while false lets Update call OnRun each frame until it returns
 * true. OnFinish starts the next command, or at the end of a chain pauses the running scenario or
 * tutorial. It then invokes a static end callback shared by every command and disables this one.
 */
using UnityEngine;
using System;

/**
 * @class   CommandCompornent
 * @brief   シナリオのコマンドComponentのベースクラス
 */
public class CommandCompornent : MonoBehaviour
{
    #region inner class, enum
    /**
     * @enum _STEP
     * @brief コンポーネント実行のフェーズ
     */
    public enum _STEP
    {
        STAY,               //!< 待機状態でenableをfalseさせるので滅多に使わない
        INIT,               //!< 初期化
        RUN,                //!< 実行中
        FINISH,             //!< 終了
    };
    #endregion

    #region public field 
    [ReadOnly]
    public int Command_No;  //!< 全てのコマンドの中でのインデックス番号
    #endregion

    #region protected field
    protected _STEP _step;  //!< コマンドの現在のステップ
    #endregion

    #region private field
    /// <summary>
    /// Static, so one callback list is shared by every command in every chain, and each finishing
    /// command invokes it.
    /// </summary>
    private static Action CommandEnd_CallBack = null;
    #endregion

    #region property
    /**
     * @property nextCommand
     * @brief コマンドの次のCommandCompornentを返す
     */
    public CommandCompornent nextCommand { get; protected set; }

    /**
     * @property isRunning
     * @brief コマンドが実行中かどうかを返す
     */
    public bool isRunning { get { return enabled && _step != _STEP.STAY; } }

    /**
     * @property forkee
     * @brief コマンドがシナリオから直接実行されたか
     */
    public bool forkee { get; protected set; }
    #endregion

    #region public method
	/**
	 * @fn StartCommandChain
	 * @brief コマンドのチェインをスタートする
	 * @param[in] go コマンドが配置されているGameObject
	 * @param[in] asFork 分岐コマンドからの呼び出しかどうか
	 */
    public static void StartCommandChain(GameObject go, bool asFork = false)
    {
        CommandCompornent top = null;
        CommandCompornent prev = null;

        // Commandが付いているコンポーネントを取得する
        Component[] components = go.GetComponents<Component>();

        // i counts every component, not only commands, so Command_No is the position in the full
        // component list: with a Transform at index 0 the first command gets 1.
        for (int i = 0, max = components.Length; i < max; i++)
        {
            CommandCompornent command = components[i] as CommandCompornent;

            if (command)
            {
                // Unity's object-to-bool conversion makes this true until the first command has
                // been stored.
                if (top == false)
                {
                    // 先頭
                    top = command;
                }

                if (prev)
                {
                    // 前のコマンドとコマンドチェインしていく
                    prev.nextCommand = command;
                }

                command.forkee = asFork;
                // Commands stay disabled, so their Update does not run, until Execute enables them
                // one at a time.
                command.enabled = false;
                // 先に採番しておく
                command.Command_No = i;

                command.OnSetup();

                prev = command;
            }
        }

        // At least one command component must be on go, since the first one is executed without a
        // check.
        top.Execute();
    }

    /**
     * @fn Start
     * @brief [MonoBehaviour]開始処理
     */
    void Start()
    {
        _step = _STEP.STAY;
    }

    /**
     * @fn Update
     * @brief [MonoBehaviour]更新処理
     */
    void Update()
    {
        switch (_step)
        {
            case _STEP.INIT:
                if (OnInit())
                {
                    OnFinish();
                    _step = _STEP.STAY;
                }
                else
                {
                    _step = _STEP.RUN;
                }
                break;

            case _STEP.RUN:
                if (OnRun())
                {
                    // Finishing takes one more frame: OnRun's true moves the command to FINISH,
                    // and the next Update calls OnFinish.
                    _step = _STEP.FINISH;
                }
                break;

            case _STEP.FINISH:
                OnFinish();
                _step = _STEP.STAY;
                break;
        }
    }

    /// <summary>
    /// Runs OnInit in the calling frame; a command whose OnInit returns true finishes inside this
    /// call, and because OnFinish executes the next command, a run of such instant commands
    /// completes within a single Execute.
    /// </summary>
    public void Execute()
    {
        enabled = true;

        if (OnInit())
        {
            OnFinish();
            _step = _STEP.STAY;
        }
        else
        {
            _step = _STEP.RUN;
        }
    }

    /**
     * @fn OnSetup
     * @brief 生成時の初期化に呼ばれる。派生クラスの仕事。
     */
    public virtual void OnSetup()
    {
    }

    /**
     * @fn OnInit
     * @brief 初期化時に呼ばれる。true を返すと、OnRun は、呼ばれない。派生クラスの仕事。
     */
    public virtual bool OnInit()
    {
        // The default finishes at once, so a command that overrides nothing only passes control
        // on.
        return true;
    }

    /**
     * @fn OnRun
     * @brief 通常更新. true を返したら、OnFinish が呼ばれて次のコマンドが実行される。派生クラスの仕事。
     */
    public virtual bool OnRun()
    {
        return false;
    }

    /**
     * @fn OnFinish
     * @brief 終了時に呼ばれる。次のコマンドがある時には次のコマンドを、ない時には待機する。派生クラスの仕事。
     */
    public virtual void OnFinish()
    {
        // The next command runs before this one is disabled and before the callback: if A finishes
        // and then B and C finish in their OnInit, the end callback fires for C, then B, then A.
        if (nextCommand)
        {
            nextCommand.Execute();
        }
        else
        {
            OnPauge();
        }

        if (CommandEnd_CallBack != null)
        {
            CommandEnd_CallBack();
        }

        // Disabling stops Update and makes isRunning false, which is what Command_Join checks for.
        enabled = false;
    }

    /**
     * @fn OnPauge
     * @brief ポーズ時の処理。派生クラスの仕事。
     */
    public virtual void OnPauge()
    {
        // Forked chains end without pausing, so only the main chain pauses the scenario or
        // tutorial.
        if (forkee)
        {
            return;
        }

        // The scenario manager wins if it exists and is running; otherwise a tutorial manager is
        // paused if present, and with neither nothing happens.
        if (SingletonMonoBehaviour<ScenarioSceneManager>.hasInstance && ScenarioSceneManager.isRunning)
        {
            SingletonMonoBehaviour<ScenarioSceneManager>.instance.PaugeScenario();
        }
        else if(SingletonMonoBehaviour<TutorialSceneManager>.hasInstance)
        {
            SingletonMonoBehaviour<TutorialSceneManager>.instance.PaugeTutorial();
        }
    }


    /**
     * @fn    SetEndCallback
     * @brief コールバック設定
     */
    public void SetEndCallback(Action ac)
    {
        // Although this is an instance method, it changes the static list shared by all commands.
        CommandEnd_CallBack += ac;
    }

    /**
     * @fn    GetEndCallback
     * @brief コールバック取得
     */
    public Action GetEndCallback()
    {
        return CommandEnd_CallBack;
    }

    /**
     * @fn    RemoveEndCallBack
     * @brief コールバック削除
     */
    public void RemoveEndCallBack(Action ac)
    {
        CommandEnd_CallBack -= ac;
    }

    /**
     * @fn    CheckMethodEndCallBack
     * @brief コールバック消去要求をされているか確認する
     */
    public bool CheckMethodEndCallBack(Action ac)
    {
        if (CommandEnd_CallBack != null)
        {
            // Compares each registered delegate with ac by delegate equality, that is the same
            // method on the same target; true means ac is still registered.
            var invoke_list = GetEndCallback().GetInvocationList();
            foreach(var invoke in invoke_list)
            {
                if(invoke == ac)
                {
                    return true;
                }
            }
        }
        return false;
    }
    #endregion
}
