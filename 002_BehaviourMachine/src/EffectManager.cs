/*
 * Hides an effect after a set time: one-shot effects use their Animator controller's longest clip,
 * and looping ones use _effectTime. With _notAffectedParent the effect is moved under the battle
 * stage, or the tutorial stage when no battle stage exists, while it plays, and is put back under
 * its parent when it hides.
 */
using UnityEngine;

public class EffectManager : MonoBehaviour

{
    public bool _notAffectedParent;

    public bool _once; //一回だけ起動するエフェクトか

    public BattleCharacter _character; // 表示している攻撃者のキャラクター

    float _animTime; // 一回だけ起動するエフェクトの時間を計る変数
    Transform _parent; // 親を記録しておく変数

    public float _effectTime; // ループでエフェクトを起動する際にいつエフェクトを切るかを決める変数



    float _timer;

    void OnEnable() {
        if (_notAffectedParent) {
            _parent = transform.parent;
            originPos = transform.localPosition;
            // 親変更
            if (!SingletonPhotonMonoBehaviour<BattleStage>.hasInstance) {
                transform.parent = TutorialBattleStage.instance.transform;
            } else {
                transform.parent = SingletonPhotonMonoBehaviour<BattleStage>.instance.transform;
            }
        } else {
            _parent = null;
        }

        _timer = 0f;

        if (_once) {
            _animTime = 0f;
            Animator animator = GetComponent<Animator>();
            if (animator != null && animator.runtimeAnimatorController != null) {
                foreach (AnimationClip clip in animator.runtimeAnimatorController.animationClips) {
                    _animTime = Mathf.Max(_animTime, clip.length);
                }
            }
        }
    }

    void Update() {
        if (_once) {
            // The timer is compared before it grows, so the effect hides on the first frame after
            // it exceeds the limit; a controller with no clips gives 0 and hides it on the second
            // frame.
            if (_timer > _animTime) {
                NonActive();
            }
        } else {
            if (_timer > _effectTime) {
                NonActive();
            }
        }
        _timer += Time.deltaTime;
    }

    Vector3 originPos = Vector3.zero;
    void NonActive() {
        gameObject.SetActive(false);
        if (_parent != null) {
            transform.parent = _parent;
            // The saved offset is mirrored by the attacker's _direction, e.g. (1, 0, 2) with -1
            // becomes (-1, 0, -2).
            this.transform.localPosition = new Vector3(originPos.x * _character._direction, originPos.y, originPos.z * _character._direction);
        }
    }
}
