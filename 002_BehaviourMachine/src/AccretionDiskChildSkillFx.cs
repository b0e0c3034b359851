/*
 * Places a field in front of the player that, on the master client only, pulls non-boss enemies
 * toward itself and sets their _stopMove every frame. After _time seconds it fires its animator's
 * next trigger, turns on its weapon colliders, schedules a camera shake after _shakeDelay and
 * clears _stopMove. It then deactivates itself two seconds later. All timers are LeanTween calls
 * tied to this GameObject, so Deactivate's cancel stops every pending step before the original
 * parent is restored.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AccretionDiskChildSkillFx : BaseSkillFx
{

    public Animator _shotAnim;

    public float _move;
    public float _time;
    public float _delay;
    public float _gravity;
    public float _shakeDelay;
    public float _shakeTime;
    public float _shakeDecay;

    private Transform _DefaultParent;

    private bool _inSuction = false;


    protected override void Awake()
    {
        base.Awake();

        _DefaultParent = transform.parent;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        transform.parent = null;

        // The offset is (_direction * 3, 2, 0) from the player; with _direction -1 it is (-3, 2,
        // 0).
        transform.position = _Player.transform.position + new Vector3(_Player._direction * 3f, 2f, 0f);

        _inSuction = true;

        _WeaponCollGroup.gameObject.SetActive(false);

        if (PhotonNetwork.isMasterClient)
        {
            StartCoroutine(StartGravity());
        }

        // This call is tied to gameObject, so the LeanTween.cancel in Deactivate removes it and it
        // cannot explode after an early deactivate.
        LeanTween.delayedCall(gameObject, _time, () =>
        {
            if (gameObject.activeSelf)
            {
                StartBomb();
            }
        });
    }

    private void StartBomb()
    {
        LeanTween.cancel(gameObject);

        _shotAnim.SetTrigger("go_next");

        _inSuction = false;

        _WeaponCollGroup.gameObject.SetActive(true);

        ShakeCamera();

        GravityEnd();

        LeanTween.delayedCall(gameObject, 2f, () =>
        {
            Deactivate();
        });
    }

    private void ShakeCamera()
    {
        LeanTween.delayedCall(gameObject, _shakeDelay, () =>
        {
            SingletonExecInEditNoLateUpdate<CameraController>.instance._CameraShaker.DoShake(_shakeTime, _shakeDecay);
        });
    }

    private IEnumerator StartGravity()
    {
        // The enemy list is taken once, so enemies that appear after the field starts are not
        // pulled.
        List<EnemyCharacter> enemies = SingletonMonoBehaviour<EnemyManager>.instance._activeEnemies.Where(e => !(e is BossCharacter)).ToList();
        while (_inSuction)
        {
            for (int i = 0; i < enemies.Count; i++)
            {
                EnemyCharacter enemy = enemies[i];

                Vector3 diff = transform.position - enemy.transform.position;

                if (diff.magnitude > 2f)
                {
                    // Each frame moves the enemy _gravity * 0.01 units toward the field; with
                    // _gravity 50 that is 0.5 units per frame. The pull stops within 2 units.
                    enemy.transform.position += diff.normalized * _gravity * .01f;
                }

                enemy._stopMove = true;
            }
            yield return null;
        }
    }

    private void GravityEnd()
    {
        // This clears _stopMove on every active enemy, bosses included.
        List<EnemyCharacter> enemies = SingletonMonoBehaviour<EnemyManager>.instance._activeEnemies;
        for (int i = 0; i < enemies.Count; i++)
        {
            enemies[i]._stopMove = false;
        }
    }

    public void Deactivate()
    {
        LeanTween.cancel(gameObject);

        transform.parent = _DefaultParent;

        gameObject.SetActive(false);
    }
}
