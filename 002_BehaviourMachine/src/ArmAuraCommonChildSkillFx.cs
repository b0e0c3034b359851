/*
 * Shows a weapon-shaped aura for a limited time. On enable, CheckAuraShape picks the GameObject
 * that matches the shape id of the equipped main or sub weapon, and it picks again whenever the
 * player changes weapon. StartFx waits on a countdown that Update lowers, then stops the
 * particles, waits one second and deactivates. SyncCurrentFxState sends the remaining time, and
 * ReceiveCurrentFxSync turns on an inactive copy with that time instead of the full duration.
 * Subclasses call RegisterWeaonGroup and SetHitEffect to bind the weapon collider group and its
 * hit type.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using UnityEngine;

public class ArmAuraCommonChildSkillFx : BaseSkillFx {
    [SerializeField]
	protected BattleDamageType _BattleDamageType;
	[SerializeField]
	protected bool _IsMain = true;

    [SerializeField]
    protected GameObject _CommonSwordFx;
    [SerializeField]
    protected GameObject _CommonBigSwordFx;
    [SerializeField]
    protected GameObject _OborozukiSwordFx;
    [SerializeField]
    protected GameObject _ScytheSwordFx;

    [SerializeField]
    protected GameObject _CommonHammerWandFx;
    [SerializeField]
    protected GameObject _CommonBigHammerWandFx;
    [SerializeField]
    protected GameObject _JapanHammerFx;

    [SerializeField]
    protected GameObject _CommonLanceFx;

    [SerializeField]
    protected GameObject _CommonKnuckleFx;

    protected Transform _DefaultParent;
    protected ParticleSystem[] _ParticleSystems;
    protected GameObject _currentFxObj;
    protected int _mainWeaponShapeId;
    protected int _subWeaponShapeId;
    /// <summary>
    /// Remaining seconds of the aura. Update counts it down and clamps it at zero.
    /// </summary>
    private float _fxTimer = 0f;

    /// <summary>
    /// When this list is empty, the aura shows for any weapon type. Otherwise CheckAuraShape shows
    /// nothing for a type that is not in the list.
    /// </summary>
    [ReadOnly] public List<EquipWeaponType> _weaponTypeFilterList = new List<EquipWeaponType>();

    /// <summary>
    /// This is false only while ReceiveCurrentFxSync activates the object, so OnEnable skips its
    /// own setup and full-length timer.
    /// </summary>
    private bool _runOnEnable = true;

    protected override void Awake()
    {
        base.Awake();

        _DefaultParent = transform.parent;
    }

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init(player, skillId, slot_no, lv);

        _mainWeaponShapeId = player._CurrentMainWeaponMEquip.shape_id;
        MEquip subMEquip = player._CurrentSubWeaponMEquip;
        if (subMEquip != null)
        {
            // With no sub weapon, _subWeaponShapeId keeps its previous value, which is 0 on a
            // fresh instance.
            _subWeaponShapeId = subMEquip.shape_id;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        if (!_runOnEnable)
        {
            return;
        }
        
        CheckAuraShape();
        // Removing the handler before adding it keeps at most one subscription when OnEnable runs
        // again.
        _Player._SkillSwitcher._OnWeaponChangeAction -= CheckAuraShape;
        _Player._SkillSwitcher._OnWeaponChangeAction += CheckAuraShape;
        StartCoroutine(StartFx());
    }

    protected override void Update()
    {
        base.Update();

        if (_fxTimer > 0)
        {
            _fxTimer -= Time.deltaTime;

            // The clamp lets StartFx's loop end and makes SyncCurrentFxState treat the aura as
            // finished.
            if (_fxTimer < 0)
            {
                _fxTimer = 0;
            }
        }
    }

    private IEnumerator StartFx(float timer = 0)
    {
        // A timer of 0 means the full _effectTime; StartFx(2.5f) runs for 2.5 seconds. Synced
        // times are always above zero, because the sender returns when its timer is at or below
        // zero.
        _fxTimer = timer == 0 ? _effectTime : timer;

        while (_fxTimer > 0)
        {
            yield return null;
        }

        // _ParticleSystems stays null if CheckAuraShape returned before it selected any object.
        if (_ParticleSystems != null)
        for (int i = 0; i < _ParticleSystems.Length; i++)
        {
            ParticleSystem ps = _ParticleSystems[i];
            ps.Stop();
        }

        // The one-second wait lets the stopped particles fade before the object turns off.
        yield return new WaitForSeconds(1.0f);

        Deactivate();
    }

    /// <summary>
    /// Chooses the player's collider group for the weapon type. A knuckle uses the right hand for
    /// the main child and the left hand otherwise. Types not listed here leave _WeaponCollGroup
    /// unchanged.
    /// </summary>
    protected void RegisterWeaonGroup(PlayerCharacter player)
	{
        switch (_EquipWeaponType)
        {
            case EquipWeaponType.sword:
                _WeaponCollGroup = player._MainWeaponGroup;
                break;
            case EquipWeaponType.lance:
                _WeaponCollGroup = player._YariWeaponGroup;
                break;
            case EquipWeaponType.hammer:
                _WeaponCollGroup = player._MainWeaponGroup;
                break;
            case EquipWeaponType.knuckle:
                if (_IsMain) {
                    _WeaponCollGroup = player._RHandWeaponGroup;
                } else {
                    _WeaponCollGroup = player._LHandWeaponGroup;
                }
                break;
            case EquipWeaponType.wand:
                _WeaponCollGroup = player._MainWeaponGroup;
                break;
        }
	}

    /// <summary>
    /// Passing none applies the weapon's default: slashed for sword and lance, beated for hammer
    /// and knuckle, magic for wand. Subclasses use it to reset the hit type.
    /// </summary>
    protected void SetHitEffect(BattleDamageType damageType = BattleDamageType.none) {
        switch (_EquipWeaponType)
        {
            case EquipWeaponType.sword:
                if (damageType == BattleDamageType.none) {
                    damageType = BattleDamageType.slashed;
                }
                _WeaponCollGroup._HitEffect = damageType;
                break;
            case EquipWeaponType.lance:
                if (damageType == BattleDamageType.none) {
                    damageType = BattleDamageType.slashed;
                }
                _WeaponCollGroup._HitEffect = damageType;
                break;
            case EquipWeaponType.hammer:
                if (damageType == BattleDamageType.none) {
                    damageType = BattleDamageType.beated;
                }
                _WeaponCollGroup._HitEffect = damageType;
                break;
            case EquipWeaponType.knuckle:
                if (damageType == BattleDamageType.none) {
                    damageType = BattleDamageType.beated;
                }
                _WeaponCollGroup._HitEffect = damageType;
                break;
            case EquipWeaponType.wand:
                if (damageType == BattleDamageType.none) {
                    damageType = BattleDamageType.magic;
                }
                _WeaponCollGroup._HitEffect = damageType;
                break;
        }
    }

    protected void CheckAuraShape()
    {
        if (_Player == null)
        {
            // Retries once the player exists and reports IsReady.
            CoroutineExtensions.WaitThenCallbackRoutine(this, () => _Player != null && _Player.IsReady, CheckAuraShape);
            return;
        }

        int shapeId = _Player._PlayerEvents._isMainEquiped ? _mainWeaponShapeId : _subWeaponShapeId;

        if (_currentFxObj != null)
        {
            // The old object is hidden before the filter check, so a filtered-out weapon type
            // leaves no aura visible.
            _currentFxObj.SetActive(false);
        }

        EquipWeaponType weaponType = _Player._StateSwitcher._ActiveWeponType;
        
        if (_weaponTypeFilterList.Count > 0 && !_weaponTypeFilterList.ContainsTarget(weaponType)) {
            return;
        }

        // A shape id outside these cases keeps the previous _currentFxObj.
        switch ((WeaponShapeType)shapeId)
        {
            case WeaponShapeType.common_sword:
                _currentFxObj = _CommonSwordFx;
                break;
            case WeaponShapeType.common_big_sword:
                _currentFxObj = _CommonBigSwordFx;
                break;
            case WeaponShapeType.oborozuki_sword:
                _currentFxObj = _OborozukiSwordFx;
                break;
            case WeaponShapeType.scythe_sword:
                _currentFxObj = _ScytheSwordFx;
                break;
            case WeaponShapeType.common_hammer_wand:
                _currentFxObj = _CommonHammerWandFx;
                break;
            case WeaponShapeType.common_big_hammer_wand:
                _currentFxObj = _CommonBigHammerWandFx;
                break;
            case WeaponShapeType.japan_hammer:
                _currentFxObj = _JapanHammerFx;
                break;
            case WeaponShapeType.common_lance:
                _currentFxObj = _CommonLanceFx;
                break;
            case WeaponShapeType.common_knuckle:
                _currentFxObj = _CommonKnuckleFx;
                break;
        }

        _currentFxObj.SetActive(true);
        // Inactive children are included so that StartFx can stop every particle system.
        _ParticleSystems = _currentFxObj.GetComponentsInChildren<ParticleSystem>(true);
    }

    public virtual void Deactivate()
    {

        // Unsubscribing here stops a weapon change from showing the aura again while it is hidden.
        _Player._SkillSwitcher._OnWeaponChangeAction -= CheckAuraShape;

        gameObject.SetActive(false);
    }

    public override void SyncCurrentFxState(Dictionary<string, object> data = null)
    {
        // Nothing is sent while the aura is inactive or its time has run out.
        if (!gameObject.activeSelf || _fxTimer <= 0)
        {
            return;
        }

        if (data == null)
        {
            data = new Dictionary<string, object>();
        }

        // The caller's dictionary must not already hold "remain_time", because Add throws on a
        // duplicate key.
        data.Add("remain_time", _fxTimer);

        base.SyncCurrentFxState(data);
    }

    public override void ReceiveCurrentFxSync(Dictionary<string, object> data)
    {
        // A copy that is already running keeps its own timer and ignores the sync.
        if (gameObject.activeSelf)
        {
            return;
        }

        // Only the main child passes the data to the base, so a non-main child skips the base
        // handling.
        if (_IsMain)
        {
            base.ReceiveCurrentFxSync(data);
        }

        float remainTime = (float)data["remain_time"];

        _runOnEnable = false;

        gameObject.SetActive(true);

        _runOnEnable = true;

        CheckAuraShape();
        _Player._SkillSwitcher._OnWeaponChangeAction -= CheckAuraShape;
        _Player._SkillSwitcher._OnWeaponChangeAction += CheckAuraShape;

        StartCoroutine(StartFx(remainTime));
    }
}
