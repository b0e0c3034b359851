/*
 * Plays a named motion on the tutorial enemy chosen by a fixed id and finishes when the motion
 * ends. OnInit gets the enemy from TutorialBattleStage, sends S_INACTION to its state machine, and
 * plays the motion through KickAnimation, which subscribes OnFinishState to onMotionEnd.
 * OnFinishState unsubscribes and, through WaitThenCallbackRoutine, either reports the enemy's
 * death to the stage or sends S_TUTORIAL. It then sets _commandEnd for OnRun.
 */
using UnityEngine;

public class TutorialCommand_RedDragonMotion : TutorialCommandCompornent
{
    public EnemyCharacter object_enemy;//レッドドラゴンプレハブを入れます。

    public string motionName;
    public bool loop;
    public bool afterDead;
    public bool wait = true;

    int enemyId;
    bool _commandEnd;
    Coroutine _finishCoroutine;
    private EnemyCharacter enemy;
    Animation enemyAnimation;

    /// <summary>
    /// ゲームがStart時
    /// </summary>
    public override bool OnInit()
    {
        enemyId = 20000000;


        _commandEnd = false;
        _finishCoroutine = null;
        enemy = TutorialBattleStage.instance.SelectEnemy(enemyId);
        enemyAnimation = enemy.GetComponent<Animation>();
        enemy._fsm.SendEvent(EnemyCharacter.S_INACTION);

        KickAnimation();

        // With wait false the command completes at once while the motion keeps playing.
        return !wait;
    }

    public void KickAnimation()
    {
        if (loop)
        {
            enemyAnimation.wrapMode = WrapMode.Loop;
        }
        else
        {
            enemyAnimation.wrapMode = WrapMode.Once;
        }
        enemyAnimation.Play(motionName);
        enemy.onMotionEnd += OnFinishState;
    }

    /// <summary>
    /// モーションが再生されたら終了
    /// </summary>
    public void OnFinishState(string aAnimationName)
    {
        // A non-looping motion has its wrap mode switched to loop once it ends.
        if (!loop)
        {
            enemyAnimation.wrapMode = WrapMode.Loop;
        }

        enemy.onMotionEnd -= OnFinishState;

        // The handle lets OnFinish stop this step if the command is finished before it runs.
        _finishCoroutine = this.WaitThenCallbackRoutine(() =>
        {
            // afterDead takes precedence and reports death even for looping motions; S_TUTORIAL is
            // sent only for a non-looping motion without afterDead.
            if (afterDead)
            {
                if (TutorialBattleStage.instance != null)
                {
                    TutorialBattleStage.instance.OnDeathEnemy(enemy);
                }
                else
                {
                    Debug.LogError("チュートリアルバトルステージで戦闘していない");
                }
            }
            else if (!loop)
            {
                enemy._fsm.SendEvent(EnemyCharacter.S_TUTORIAL);
            }

            _commandEnd = true;
        });
    }

    /// <summary>
    /// モーションの終了待ち
    /// </summary>
    public override bool OnRun()
    {
        return _commandEnd;
    }

    /// <summary>
    /// コマンドの終了処理
    /// </summary>
    public override void OnFinish()
    {
        if (_finishCoroutine != null)
        {
            StopCoroutine(_finishCoroutine);
        }

        base.OnFinish();
    }
}
