/*
 * Moves the tutorial enemy chosen by a fixed id to a target object with a tween, like the player
 * move command but with no wait for an idle state. OnInit sends S_INACTION, plays the motion, sets
 * the facing and starts the tween at once. Completion sets _finish and, when allowed, sends
 * S_TUTORIAL and applies EndFlip. OnRun reports _finish, and OnInit returns !wait.
 */
using System;
using UnityEngine;

/// <summary>
/// レッドドラゴン強制移動
/// </summary>
public class TutorialCommand_RedDragonMove : TutorialCommandCompornent
{

    [SerializeField] protected BossCharacter Boss;
    protected bool _finish;
    int enemyId;

    public GameObject target;
    public float speed;
    public bool FreezeFlip;
    public MotionStatus motionStatus;
    public bool EndFlip = true;
    public bool wait = true;

    [Serializable]
    public struct MotionStatus
    {
        public string motionName;
        public bool loop;
        public bool nonAfterIdle;
    }

    private string playMotionName;
    Animation enemyAnimation;
    private EnemyCharacter enemy;

    /// <summary>
    /// ゲームがStart時
    /// </summary>
    public override bool OnInit()
    {
        enemyId = 20000000;


        _finish = false;
        enemy = TutorialBattleStage.instance.SelectEnemy(enemyId);
        enemyAnimation = enemy.GetComponent<Animation>();
        // S_INACTION is sent before the motion plays, and S_TUTORIAL on arrival hands control back
        // to the enemy's state machine.
        enemy._fsm.SendEvent(EnemyCharacter.S_INACTION);
        //最低限の移動用処理

        Vector3 startpos = enemy.actualTransform.position;
        Vector3 endpos = target.transform.position;

        if (motionStatus.loop)
        {
            enemyAnimation.wrapMode = WrapMode.Loop;
        }
        else
        {
            enemyAnimation.wrapMode = WrapMode.Once;
        }
        playMotionName = motionStatus.motionName;
        if (motionStatus.motionName != string.Empty)
        {
            enemyAnimation.Play(playMotionName);
        }

        if (!FreezeFlip)
        {
            // Facing is -1 when the target is at the same x or to the left.
            if (startpos.x >= endpos.x)
            {
                enemy._direction = -1;
            }
            else
            {
                enemy._direction = 1;
            }

        }
        // Example: speed 0.5 becomes 3 units per second, so a distance of 9 takes 3 seconds.
        speed = 6f * speed;
        float duration = Vector3.Distance(startpos, endpos) / speed;

        // The tween moves the enemy's own game object.
        LeanTween.move(enemy.gameObject, endpos, duration).setOnComplete(
            () =>
            {
                _finish = true;
                // Unlike the player move, an empty motion name still leads to S_TUTORIAL and
                // EndFlip; a named motion needs its state to still be enabled on arrival.
                if (string.IsNullOrEmpty(playMotionName) || enemyAnimation[playMotionName].enabled)
                {
                    if (!motionStatus.nonAfterIdle)
                    {
                        enemyAnimation.wrapMode = WrapMode.Loop;
                        enemy._fsm.SendEvent(EnemyCharacter.S_TUTORIAL);
                    }

                    enemy.SetFlip(EndFlip);
                }
            });

        return !wait;
    }

    /// <summary>
    /// モーションの終了待ち
    /// </summary>
    public override bool OnRun()
    {
        return _finish;
    }

    /// <summary>
    /// コマンドの終了処理
    /// </summary>
    public override void OnFinish()
    {
        base.OnFinish();
    }

}
