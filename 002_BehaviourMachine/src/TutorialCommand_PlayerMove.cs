/*
 * Moves the local player to a target object with a tween and plays a chosen motion on the way.
 * OnInit blocks player input, waits for the idle state, sets the facing from the x positions, and
 * starts a LeanTween. The tween's completion sets _finish and restores idle, facing and input.
 * OnRun reports _finish; OnInit returns !wait, so with wait false the command completes while the
 * tween is still running.
 */
using System;
using UnityEngine;

/// <summary>
/// プレイヤー強制移動
/// </summary>
public class TutorialCommand_PlayerMove : TutorialCommandCompornent
{
    /// <summary>
    /// Assigned from LocalPlayer in OnInit; GetEquipMotion reads the equipped weapons through it.
    /// </summary>
    [SerializeField] protected PlayerCharacter player;

    protected bool _finish;

    public GameObject target;
    public float speed;

    /// <summary>
    /// motionName is the clip to play, weaponLook prefixes it with the equipped weapon, loop sets
    /// the wrap mode, and nonAfterIdle skips the idle on arrival.
    /// </summary>
    public MotionStatus motionStatus;

    [Serializable]
    public struct MotionStatus
    {
        public string motionName;
        public bool weaponLook;
        public bool loop;
        public bool nonAfterIdle;
    }

    public bool FreezeFlip;
    public bool wait = true;
    public bool EndFlip = true;

    private string playMotionName;
    Animation playerAnimation;

    /// <summary>
    /// ゲームがStart時
    /// </summary>
    public override bool OnInit()
    {
        // Without a local player the command logs and completes at once, and no movement is
        // scheduled.
        if (PlayerCharacter.LocalPlayer == null)
        {
            Debug.LogError("UserPlayer notting");

            return true;
        }

        _finish = false;
        player = PlayerCharacter.LocalPlayer;
        // Input movement is blocked before the idle wait. The previous value is kept so that
        // afterDontMoveReset below reflects the state before blocking.
        bool prevDontMove = player.dontMove;
        player.dontMove = true;

        //最低限の移動用処理

        this.WaitThenCallbackRoutine
        (
            () =>
            {
                return player._fsm.enabledState.stateName.ToUpper() == "IDLE";
            },

            () =>
            {
                // True only when input was free before this command, so input that another command
                // had already blocked stays blocked after arrival.
                bool afterDontMoveReset = !prevDontMove;
                Vector3 startpos = player.actualTransform.position;

                Vector3 endpos = target.transform.position;

                playerAnimation = PlayerCharacter.LocalPlayer.GetComponent<Animation>();
                if (motionStatus.loop)
                {
                    playerAnimation.wrapMode = WrapMode.Loop;
                }
                else
                {
                    playerAnimation.wrapMode = WrapMode.Once;
                }
                // The prefix comes from whichever weapon is equipped in hand, main or sub, as
                // chosen in GetEquipMotion.
                if (motionStatus.weaponLook)
                {
                    playMotionName = GetEquipMotion(motionStatus.motionName);
                }
                else
                {
                    playMotionName = motionStatus.motionName;
                }
                // With an empty motion name no clip is played here, and only the tween moves the
                // player.
                if (motionStatus.motionName != string.Empty)
                {
                    PlayerCharacter.LocalPlayer.GetComponent<Animation>().Play(playMotionName);
                }

                // Facing is -1 when the target is at the same x or to the left. Example: start x 2
                // and end x 2 gives -1.
                if (!FreezeFlip)
                {
                    if (startpos.x >= endpos.x)
                    {
                        player._direction = -1;
                    }
                    else
                    {
                        player._direction = 1;
                    }
                }

                // The speed setting is scaled by 6 into units per second, and duration is distance
                // divided by that. Example: speed 1 and a distance of 12 give 6 units per second
                // and a 2-second tween.
                speed = 6f * speed;
                float duration = Vector3.Distance(startpos, endpos) / speed;

                // The tween moves player.seed's game object, not actualTransform.
                LeanTween.move(player.seed.gameObject, endpos, duration).setOnComplete(
                    () =>
                    {
                        _finish = true;

                        if (string.IsNullOrEmpty(playMotionName))
                        {
                            return;
                        }
                        // Idle, EndFlip and the input release happen only if the motion's
                        // animation state is still enabled on arrival; otherwise only _finish is
                        // set.
                        if (playerAnimation[playMotionName].enabled)
                        {
                            if (!motionStatus.nonAfterIdle)
                            {
                                playerAnimation.wrapMode = WrapMode.Loop;
                                PlayerCharacter.LocalPlayer.GetComponent<Animation>().Play(GetEquipMotion("idle"));
                            }

                            PlayerCharacter.LocalPlayer.SetFlip(EndFlip);
                            if (afterDontMoveReset == true)
                            {
                                player.dontMove = false;
                            }
                        }
                    });
            }
        );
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

    /// <summary>
    /// Picks the main or sub weapon id by _isMainEquiped and prepends its prefix, so "idle" becomes
    /// that prefix plus "idle".
    /// </summary>
    private string GetEquipMotion(string motion)
    {
        string playMotionName = string.Empty;
        if (player._PlayerEvents._isMainEquiped)
        {
            playMotionName = MEquip.GetEquipWeaponPrefix(player._CurrentMainWeaponEquipId) + motion;
        }
        else
        {
            playMotionName = MEquip.GetEquipWeaponPrefix(player._CurrentSubWeaponEquipId) + motion;
        }

        return playMotionName;
    }
}
