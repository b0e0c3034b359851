/*
 * Plays a named animation on the local player, optionally with a temporary main weapon, and
 * finishes when the motion ends. OnInit starts SetPlayerPos, which waits for a local player in the
 * idle state, swaps the weapon if weaponAtlasId is set, then calls KickAnimation to play the
 * motion and subscribe OnFinishState to onMotionEnd. OnFinishState unsubscribes, may return the
 * player to an idle loop, restores the earlier weapon, then sets _commandEnd, which OnRun reports.
 */
using System.Collections;
using UnityEngine;

public class TutorialCommand_PlayerMotion : TutorialCommandCompornent
{
    public string motionName;
    public bool loop;
    public bool initMotion;
    public string weaponAtlasId;
    public bool wait = true;
    public bool afterWeaponReset = true;


    /// <summary>
    /// Main weapon in use before the swap; stays null when weaponAtlasId is empty, so the restore
    /// step is skipped.
    /// </summary>
    private string _backweaponAtlasId = null;
    private bool _kicked;
    private bool _commandEnd;
    private Coroutine _finishCoroutine;
    private Animation playerAnimation;


    /// <summary>
    /// ゲームがStart時
    /// </summary>
    public override bool OnInit()
    {
        _kicked = false;
        _commandEnd = false;
        _finishCoroutine = null;

        _backweaponAtlasId = null;

        playerAnimation = null;

        StartCoroutine(SetPlayerPos());

        // With wait false the command reports completion at once while the coroutine still goes on
        // to play the motion.
        return !wait;
    }

    IEnumerator SetPlayerPos()
    {
        // The state name is lowered before comparing, so "Idle" and "IDLE" both end the wait.
        while (PlayerCharacter.LocalPlayer == null || PlayerCharacter.LocalPlayer._fsm.enabledState.stateName.ToLower() != "idle")
            yield return null;

        playerAnimation = PlayerCharacter.LocalPlayer.GetComponent<Animation>();


        if (!string.IsNullOrEmpty(weaponAtlasId))
        {
            _backweaponAtlasId = PlayerCharacter.LocalPlayer._AvatarInfo._EquipMain;

            PlayerCharacter.LocalPlayer._AvatarInfo._EquipMain = weaponAtlasId;
            PlayerCharacter.LocalPlayer.UpdateAvatar(
                () =>
                {
                    KickAnimation();
                });
        }
        else
        {
            KickAnimation();
        }
    }

    public void KickAnimation()
    {
        if (loop)
        {
            playerAnimation.wrapMode = WrapMode.Loop;
        }
        else
        {
            playerAnimation.wrapMode = WrapMode.Once;
        }
        PlayerCharacter.LocalPlayer.GetComponent<Animation>().Play(motionName);


        // OnFinishState removes itself, so each subscription handles one motion end; calling
        // KickAnimation twice before that would subscribe the handler twice.
        PlayerCharacter.LocalPlayer.onMotionEnd += OnFinishState;

        _kicked = true;
    }


    /// <summary>
    /// モーションが再生されたら終了
    /// </summary>
    public void OnFinishState(string aAnimationName)
    {
        // Only a non-looping motion with initMotion set falls back to a looping idle, named by the
        // weapon prefix plus "idle".
        if (initMotion && !loop)
        {
            playerAnimation.wrapMode = WrapMode.Loop;
            playerAnimation.Play(GetEquipName() + "idle");
        }

        PlayerCharacter.LocalPlayer.onMotionEnd -= OnFinishState;

        // The handle is kept so OnFinish can stop this deferred step if the command is finished
        // before it runs.
        _finishCoroutine = this.WaitThenCallbackRoutine(() =>
        {
            // The weapon is restored only when one was swapped and afterWeaponReset is set;
            // _commandEnd then waits for UpdateAvatar's callback.
            if (!string.IsNullOrEmpty(_backweaponAtlasId)&& afterWeaponReset)
            {
                PlayerCharacter.LocalPlayer._AvatarInfo._EquipMain = _backweaponAtlasId;
                PlayerCharacter.LocalPlayer.UpdateAvatar(
                    () =>
                    {
                        _commandEnd = true;

                        if (loop == true)
                        {
                            return;
                        }
                        playerAnimation.wrapMode = WrapMode.Once;
                        PlayerCharacter.LocalPlayer._fsm.SendEvent(PlayerCharacter.S_TUTORIAL);
                    });
            }
            else
            {
                _commandEnd = true;

                // A looping motion ends the command without sending S_TUTORIAL, so the loop keeps
                // playing.
                if (loop == true)
                {
                    return;
                }
                playerAnimation.wrapMode = WrapMode.Once;
                PlayerCharacter.LocalPlayer._fsm.SendEvent(PlayerCharacter.S_TUTORIAL);
            }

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

    private string GetEquipName()
    {
        return MEquip.GetEquipWeaponPrefix(PlayerCharacter.LocalPlayer._CurrentMainWeaponEquipId);
    }

}
