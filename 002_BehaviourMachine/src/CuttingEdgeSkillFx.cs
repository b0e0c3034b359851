/*
 * Drives a dash-style skill by sliding the character body and its shadow sideways, then handing
 * that offset over to the seed object. Init caches the body, shadow, name-label link and default
 * link targets, and for the local player the camera's default target. MoveCharaSkeleton tweens the
 * local X offsets and points the name, chat and camera links at the moving body. ReturnMoving, or
 * ResetMoving when cancelled, brings the offsets back to zero while the seed object takes up the
 * travelled distance, then restores every link. Check counts on-hit events, and one coroutine
 * plays a sound for each counted hit.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 修羅演出テスト用
/// </summary>
public class CuttingEdgeSkillFx : BaseSkillFx
{
    // パラメータ
    [SerializeField]
    private LeanTweenType _moveTweenType = LeanTweenType.linear;//移動のイージング

    /// <summary>ヒットチェックのディレイ時間</summary>
    [SerializeField]
    private float _hitCheckDelay;
    /// <summary>移動量</summary>
    [SerializeField]
    protected float _moveX;//移動距離
	/// <summary>移動にかかる時間</summary>
	[SerializeField]
    protected float _moveTime;//移動にかかる時間
    /// <summary>移動のディレイ時間</summary>
    [SerializeField]
    protected float _delay;
    /// <summary>移動を戻す時間</summary>
    [SerializeField]
    private float _resetMoveTime;

    // ローカルパラメータ
    private int _direction;
    private GameObject _charaObj;
    private GameObject _nameObj;
    private GameObject _shadowObj;
    private LinkUIToWorld _nameLink;
    private Transform _nameLinkDefaultTarget;
    private Transform _chatLinkDefaultTarget;
    private bool _SePlaying;
    private bool _moving;
    private int _HitCnt;

    private CameraController _CameraController;
    private GameObject _defaultCameraTarget;

   /// <summary>スキルエフェクトを初期化する</summary>
   /// <param name="player">プレイヤーのキャラクター</param>
   /// <param name="skillId">スキル ID</param>
   /// <param name="slot_no">スキルスロット</param>
   /// <param name="lv">スキルレベル</param>
    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init(player, skillId, slot_no, lv);
        _charaObj = player.gameObject;
        _nameObj = player.seed._PartsNameLabel.gameObject;
        _nameLink = _nameObj.GetComponent<LinkUIToWorld>();
        _nameLinkDefaultTarget = _nameLink._TraLinkWorldTarget;
        _shadowObj = player.seed._shadow;
        // Passes the inspector hit-check delay into the inherited button-delay field, so the base
        // class reads it as this skill's on-button delay.
        _delayTimeForOnButton = _hitCheckDelay;

        if (_Player.isMe)
        {
            _CameraController = SingletonExecInEditNoLateUpdate<CameraController>.instance;
            // The camera's target may still be null during Init, so the default is captured only
            // after one is assigned. The restore steps in ReturnMoving and ResetMoving assign
            // whatever was captured.
            this.WaitThenCallbackRoutine(
				() => _CameraController.target != null,
				() => { _defaultCameraTarget = _CameraController.target; }
			);
        }
    }

    public void MoveCharaSkeleton()
    {
        if (_Player.isMe)
        {
            _CameraController.target = _Player.seed.gameObject;
        }

        _Player._height = 0.0f;//場外に飛ばされないように

        // Caches the direction so that ReturnMoving computes its world offset with the same sign
        // even if the player turns during the dash.
        _direction = _Player._direction;
        // The body's local X goes to _moveX * _direction. With _moveX 3 and _direction -1 it eases
        // to local X -3 over _moveTime, starting after _delay.
        LeanTween.moveLocalX(_charaObj, _moveX * _direction, _moveTime).setDelay(_delay).setEase(_moveTweenType);
        LeanTween.moveLocalX(_shadowObj, _moveX * _direction, _moveTime).setDelay(_delay).setEase(_moveTweenType);
        // Makes the name label follow the moving body instead of its default target. The original
        // target was cached in Init.
        _nameLink._TraLinkWorldTarget = _charaObj.transform;
        if (_Player._CurrentChatLink != null)
        {
            // Saves the chat link's current target before redirecting it. Both restore paths put
            // it back only when the chat link and this saved value are non-null.
            _chatLinkDefaultTarget = _Player._CurrentChatLink._TraLinkWorldTarget;
            _Player._CurrentChatLink._TraLinkWorldTarget = _charaObj.transform;
        }
        // Starts each activation with no pending hit sounds and marks a move in progress, which
        // lets ResetMoving undo it.
        _HitCnt = 0;
        _SePlaying = false;
        _moving = true;
    }
    public void ReturnMoving()
    {
        LeanTween.moveLocalX(_charaObj, 0, _resetMoveTime);
        LeanTween.moveLocalX(_shadowObj, 0, _resetMoveTime);
        // The world target is read from actualTransform when ReturnMoving is called. As the local
        // offsets ease back to 0, the seed object moves the same _moveX * _direction in world X
        // over the same _resetMoveTime.
        float posX = _Player.actualTransform.position.x + _direction * _moveX;
        LeanTween.moveX(_Player.seed.gameObject, posX, _resetMoveTime).setOnComplete(() =>
        {
            // Links and camera are restored only when the seed tween completes. ResetMoving
            // cancels that tween and does the same restore itself.
            _nameLink._TraLinkWorldTarget = _nameLinkDefaultTarget;
            if (_Player._CurrentChatLink != null && _chatLinkDefaultTarget != null)
            {
                _Player._CurrentChatLink._TraLinkWorldTarget = _chatLinkDefaultTarget;
            }
            if (_Player.isMe)
            {
                _CameraController.target = _defaultCameraTarget;
            }
            _moving = false;
        }
        );
    }

    public void ResetMoving()
    {
        // CancelEffectAll calls this unconditionally. When no move is in progress it does nothing.
        if (_moving)
        {
            // Cancels the pending tweens on the body, the shadow and the seed object, so none of
            // them can overwrite the positions set below.
            LeanTween.cancel(_charaObj);
            LeanTween.cancel(_shadowObj);
            LeanTween.cancel(_Player.seed.gameObject);

            // Reads the body's world X before its local offset is zeroed, so the seed object is
            // placed where the body actually was when cancelled.
            float posX = _charaObj.transform.position.x;
            _charaObj.transform.SetLocalPositionX(0);
            _shadowObj.transform.SetLocalPositionX(0);
            _Player.seed.transform.SetPositionX(posX);

            _nameLink._TraLinkWorldTarget = _nameLinkDefaultTarget;
            if (_Player._CurrentChatLink != null && _chatLinkDefaultTarget != null)
            {
                _Player._CurrentChatLink._TraLinkWorldTarget = _chatLinkDefaultTarget;
            }
            if (_Player.isMe)
            {
                _CameraController.target = _defaultCameraTarget;
            }
            _moving = false;
        }
    }

    /// <summary>演出発火条件がキーに入った場合に呼び出される関数</summary>
    /// <param name="type">スキル実行タイプ</param>
    /// <param name="target">標的</param>
    /// <param name="rpc">リモート通信かどうか</param>
    public override void Check(SkillRunConditionType type, BodyCollGroup target, bool rpc = false)
    {
        base.Check(type, target, rpc);
        if (type == SkillRunConditionType.on_hit)
        {
            // Each hit only raises the counter. The running PlaySERoutine drains it, so a burst of
            // hits becomes spaced-out sounds rather than overlapping ones.
            _HitCnt++;
            if (!_SePlaying)
            {
                StartCoroutine(PlaySERoutine());
                _SePlaying = true;
            }
        }
    }

    private IEnumerator PlaySERoutine()
    {
        // Plays one sound per counted hit, 0.1 s apart. For three counted hits that is sounds at
        // about 0, 0.1 and 0.2 s. Hits that arrive mid-loop keep the loop going.
        while (_HitCnt > 0)
        {
            _HitCnt--;
            _SoundManager.PlaySE(3, 2, 0.0f, false, -1, 0.05f);
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// ステートによってスキルエフェクトを止める
    /// </summary>
    public override void CancelEffectAll()
    {
        base.CancelEffectAll();
        ResetMoving();
    }
}
