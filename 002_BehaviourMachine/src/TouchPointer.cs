/*
 * Moves the local player by tapping. A press places the pointer at the touched world point, turns
 * the player toward it and chooses between moving and attacking. MoveUpdate advances the move and
 * slowdown steps. Update handles the attack step and lazily fetches the player, its Animation and
 * BattleInput. Both share _step, _dir, _currentSpeed and _targetEnemies. Enemies are picked near
 * the pointer while moving and near the player while attacking, and an attack starts once any
 * target lies inside the current weapon's range box.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TouchPointer : SingletonMonoBehaviour<TouchPointer> 
{
    public enum Step
    {
        none, move, slowdown, attack, idle
    }

    public Step _step;

    public PlayerCharacter _player;
    public Vector3 _dir;                                                                // 移動速度(方向)
    public float _angle;                                                                // 移動速度(角度)
    public float _currentSpeed;                                                         // 現在のスピード
    public GameObject _pointerObj;                                                      // ポインター本体
    public SpriteRenderer _pointerSp;                                                   // 動作確認がしやすいように色を変える用
    private Vector3 _prev_position = Vector3.zero;


    public GameObject _commandWindowObj;                                                // コマンドウィンドウ
    public Animation _touch_cmd_anim;

    [SerializeField]
    private float _move_timer = 0;
    private Vector3 _start_player_pos = Vector3.zero;                                   // ドラッグスタート時のキャラの走行前座標

    private Animation _player_anim;

    public BattleInput _BattleInput;

    /// <summary>
    /// Per-weapon attack range around the player: x reaches ±distance, and y reaches from
    /// distance/2 below to distance above. Every weapon type the player can hold needs an entry
    /// here, or the dictionary lookup throws.
    /// </summary>
    private Dictionary<EquipWeaponType, float> _atkCheckDistances 
        = new Dictionary<EquipWeaponType, float>
        {
            {EquipWeaponType.sword, 4.0f},
            {EquipWeaponType.lance, 6.0f},
            {EquipWeaponType.hammer, 3.0f},
            {EquipWeaponType.knuckle, 2.0f},
            {EquipWeaponType.wand, 10.0f}
        };

    /// <summary>
    /// Half-width of the box around the pointer where enemies become targets. The box is 2.4 times
    /// this tall and lies entirely below the pointer.
    /// </summary>
    private float _pointerAtkRadius = 1.2f;

    /// <summary>
    /// Velocity along the heading. After a press _dir is normalized, so its magnitude equals
    /// _currentSpeed.
    /// </summary>
    public Vector3 Speed
    {
        get { return _dir * _currentSpeed; }
    }

    public bool _attackReady;                                                           // 攻撃準備完了判定

    [SerializeField]
    private List<EnemyCharacter> _targetEnemies;
    private bool _touch_pressed = false;                                                // タッチしてるかどうか
    private float _press_timer = 0;
    private Vector3 _last_touch_pos = Vector3.zero;                                     // タッチしたときの座標
    private bool _ignore_touch;

    protected override void Awake()
    {
        base.Awake();
    }

    private void OnEnable()
    {
        // The tap pointer only stays enabled when the joystick scheme is off, so enabling it while
        // DefConst.usingJoystick is set switches it straight back off.
        gameObject.SetActive(!DefConst.usingJoystick);
    }

    private void Start()
    {
        // Touches that no NGUI widget handles fall through to this object, which is how OnPress
        // receives taps on empty screen.
        UICamera.fallThrough = gameObject;

        if(_pointerObj == null)
        {
            _pointerObj = transform.FindChild("item_exp").gameObject;
        }

        if (_pointerSp == null)
        {
            _pointerSp = _pointerObj.GetComponent<SpriteRenderer>();
        }
    }

    private void Update()
    {
        // The player and its Animation are fetched on successive frames, so the Animation is read
        // no earlier than one frame after the player is found.
        if(_player == null)
        {
            _player = PlayerCharacter.LocalPlayer;
        }else if(_player_anim == null)
        {
            _player_anim = _player.gameObject.GetComponent<Animation>();
        }

        // BattleInputを設定
        if(_BattleInput == null)
        {
            _BattleInput = BattleInput.instance;
        }

        if (_touch_pressed)
        {
            _press_timer += Time.deltaTime;
        }

        switch (_step)
        {
            case Step.attack:
                // The attack step holds as long as a target is in range or the touch is still
                // held. With no press, targets are re-picked from the player's position by weapon
                // range. Once neither condition holds, the attack button is released, and after
                // any atk animation ends the FSM gets the same event that ends a slowdown, and the
                // step goes idle.
                if (IsAttackable() || _touch_pressed)
                {
                    if (!_touch_pressed)
                        ResetTargetEnemiesFromPlayer();
                }
                else
                {
                    _BattleInput.OnMainAtkButton(false);
                    if (!IsAttackAnimPlaying())
                    {
                        _player._fsm.SendEvent(-3704526);
                        _step = Step.idle;
                    }
                }
                break;
        }
    }

    // ポインター座標からキャラを移動させる
    public void MoveUpdate()
    {
        if (_player == null)
            return;

        switch (_step)
        {
            case Step.move:

                MovePlayer();

                _move_timer -= Time.deltaTime;

                // Distances use x and y only, because a Vector3 converts to a Vector2 by dropping
                // z.
                float _normal = Vector2.Distance(_player.transform.position, transform.position);

                float _dist_diff = Vector2.Distance(_prev_position, _player.transform.position);

                // The move ends near the pointer, after three seconds, or when the player moved
                // less than half the expected distance since last frame. At speed 4 and 0.016 s,
                // that threshold is 0.032 units.
                if (_normal < 0.5f || _dist_diff < Time.deltaTime * _currentSpeed / 2 || _move_timer < 0)
                {
                    _pointerObj.SetActive(false);
                    _step = Step.slowdown;
                }

                // Targets are re-picked around the pointer every frame. An enemy in weapon range
                // switches straight to attack, overriding a slowdown chosen just above.
                ResetTargetEnemies();

                if (IsAttackable())
                {
                    _BattleInput.OnMainAtkButton(true);
                    _step = Step.attack;
                }

                _prev_position = _player.transform.position;

                break;

            case Step.slowdown:
                MovePlayer();
                // Speed drops by 0.05 per call, not per second. Starting from 5, it takes 99 calls
                // to fall below 0.1 and go idle.
                _currentSpeed -= 0.05f;

                ResetTargetEnemies();

                if (IsAttackable())
                {
                    _BattleInput.OnMainAtkButton(true);
                    _step = Step.attack;
                }
                else if (_currentSpeed < 0.1f)
                {
                    _player._fsm.SendEvent(-3704526);
                    _step = Step.idle;
                }
                break;
        }

    }

    // タッチ時
    private void OnPress(bool pressed)
    {
        if (_player == null || _ignore_touch)
            return;

        _touch_pressed = pressed;

        if (pressed)
        {
            // Each press restarts at the player's full move speed with a three-second move limit.
            _currentSpeed = _player._MoveSpeed;
            _move_timer = 3;

            _start_player_pos = _player.transform.position;

            _last_touch_pos = GetTouchPoint(UICamera.currentTouch);

            transform.position = _last_touch_pos;

            _pointerObj.SetActive(true);

            // The heading lies in the x-y plane, since the Vector2 cast drops z. Example: a
            // pointer at (3,4) from a player at the origin gives _dir (0.6,0.8) and _angle of
            // about 53.13 degrees.
            _dir = (Vector2)(transform.position - _start_player_pos);
            _dir = _dir.normalized;

            _angle = Mathf.Atan2(_dir.y, _dir.x) * Mathf.Rad2Deg;

            // In battle, a press attacks if a target near the pointer is already in weapon range
            // or an Attack state is running. Otherwise it faces the player toward the pointer,
            // enters Move if needed and releases the attack button. Outside battle a press always
            // moves.
            if (SceneManager._isBattleScene)
            {
                var _currentAnim = _player._fsm.enabledState.stateName;

                ResetTargetEnemies();

                if (IsAttackable() || _currentAnim.Contains("Attack"))
                {
                    _BattleInput.OnMainAtkButton(true);
                    _step = Step.attack;
                }
                else
                {
                    CheckPlayerDirection();
                    if (!_currentAnim.Equals("Move"))
                    {
                        _player._fsm.SendEvent(-33861388);
                    }
                    _step = Step.move;
                    _BattleInput.OnMainAtkButton(false);
                }
            }
            else
            {
                CheckPlayerDirection();
                if (!_player._fsm.enabledState.stateName.Equals("Move"))
                {
                    _player._fsm.SendEvent(-33861388);
                }
                _step = Step.move;
            }

        }
        else
        {
            if(SceneManager._isBattleScene)
            {
                _BattleInput.OnMainAtkButton(false);
            }

            _press_timer = 0;
        }
    }

    // プレイヤーをポインター座標に向かって移動させる
    private void MovePlayer()
    {
        // The y heading is split half into y and half into z, and speed is doubled. With _dir
        // (0.6,0.8), speed 4 and 0.02 s, the step is (0.096, 0.064, 0.064).
        _player.transform.position += (new Vector3(_dir.x, _dir.y / 2, _dir.y / 2)) * Time.deltaTime * _currentSpeed*2;
    }

    private void CheckPlayerDirection()
    {
        // Faces right (1) only when the pointer is strictly right of the start position. Equal x
        // faces left (-1).
        _player._direction = transform.position.x > _start_player_pos.x ?  1 : -1;
    }
    private void ResetTargetEnemies()
    {
        var _pointer = transform.position;
        var _player_pos = _player.transform.position;
        // Keeps the active enemies that are ahead of the player's facing and inside the pointer
        // box: x within ±1.2 of the pointer, y from 2.88 below it up to it. It then recolors the
        // pointer red when any target exists.
        _targetEnemies =
            SingletonMonoBehaviour<EnemyManager>.instance
            ._activeEnemies
            .Where((e) =>
            {
                var _enemy_pos = e.transform.position;
                if (_player._direction > 0)
                    return _player_pos.x < _enemy_pos.x;
                else
                    return _player_pos.x > _enemy_pos.x;
            })
            .Where((e) =>
            {
                var _enemy_pos = e.transform.position;
                return
                    _pointer.x - _pointerAtkRadius < _enemy_pos.x && _enemy_pos.x < _pointer.x + _pointerAtkRadius
                    &&
                    _pointer.y - _pointerAtkRadius*2.4f < _enemy_pos.y && _enemy_pos.y < _pointer.y;
            })
            .ToList();

        ChangePointerColor();
    }

    private void ResetTargetEnemiesFromPlayer()
    {
        var _player_pos = _player.transform.position;
        // Same facing filter as ResetTargetEnemies, but the box is the weapon range around the
        // player. The pointer color is not updated here.
        var _atkArea = _atkCheckDistances[_player._StateSwitcher._CurrentWeaponType];
        _targetEnemies =
            SingletonMonoBehaviour<EnemyManager>.instance
            ._activeEnemies
            .Where((e) =>
            {
                var _enemy_pos = e.transform.position;
                if(_player._direction > 0)
                    return _player_pos.x < _enemy_pos.x;
                else
                    return _player_pos.x > _enemy_pos.x;
            })
            .Where((e) =>
            {
                var _enemy_pos = e.transform.position;
                return
                    _player_pos.x - _atkArea < _enemy_pos.x && _enemy_pos.x < _player_pos.x + _atkArea
                    &&
                    _player_pos.y - _atkArea / 2 < _enemy_pos.y && _enemy_pos.y < _player_pos.y + _atkArea;
            })
            .ToList();
    }

    private void ChangePointerColor()
    {
        if (_targetEnemies.Count > 0)
            _pointerSp.color = Color.red;
        else
            _pointerSp.color = Color.white;
    }

    private bool IsAttackable()
    {
        // Only enemies already in _targetEnemies are tested. Example: with a lance (6), one counts
        // when x is within ±6 of the player and y is between 3 below and 6 above. The color
        // refresh runs only when nothing is in range.
        if(_targetEnemies.Count > 0)
        {
            var _atkArea = _atkCheckDistances[_player._StateSwitcher._CurrentWeaponType];
            var _player_pos = _player.transform.position;
            foreach (var _enemy in _targetEnemies)
            {
                var _enemy_pos = _enemy.transform.position;
                if (
                    _player_pos.x - _atkArea < _enemy_pos.x && _enemy_pos.x < _player_pos.x + _atkArea
                    &&
                    _player_pos.y - _atkArea / 2 < _enemy_pos.y && _enemy_pos.y < _player_pos.y + _atkArea
                   )
                    return true;
            }
        }
        ChangePointerColor();
        return false;
    }

    private bool IsAttackAnimPlaying()
    {
        foreach (AnimationState _state in _player_anim)
        {
            // An attack counts as playing while any enabled state whose name contains "atk" has
            // normalizedTime below 1, meaning it has not finished one pass.
            if(_state.name.Contains("atk") && _state.enabled && _state.normalizedTime < 1.0f)
            {
                return true;
            }
        }
        return false;
    }

    private Vector3 GetTouchPoint(UICamera.MouseOrTouch touch)
    {
        // A z of 5 places the world point five units in front of Camera.main.
        var _screen_point = new Vector3(touch.pos.x, touch.pos.y, 5f);

        return Camera.main.ScreenToWorldPoint(_screen_point);
    }

    private void OpenCmdWindow()
    {
        _commandWindowObj.SetActive(true);
        _commandWindowObj.transform.position = FukidashiButton.WorldToUI(_last_touch_pos);
    }

    private IEnumerator<object> CloseCmdWindow()
    {
        // Waits until the command animation stops before hiding the window and returning the step
        // to idle.
        while (_touch_cmd_anim.isPlaying)
        {
            yield return null;
        }
        _commandWindowObj.SetActive(false);

        _step = Step.idle;
    }

    #region 攻撃ボタン ラムダ式
    public void OnSkill()
    {

    }

    public void OnChangeWeapon()
    {

    }
    #endregion////////////////////////////////////////////////////////////////////////////////////
}
