/*
 * Abstract base for effects whose _LinkTransform targets an anchor spinning on a circle while the
 * skill's applied action lasts. Static dictionaries keyed by player share one rotating container,
 * the list of anchors currently shown, the spinning coroutine, and the instance that started it.
 * Init gives each instance its own anchor and hooks the skill's applied and canceled actions.
 * Applying adds the anchor, respaces all anchors and starts the spin if none is running. Canceling
 * removes the anchor, respaces the rest and stops the spin when none remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class IconSkillFx : BaseSkillFx
{
    [SerializeField] LinkTransform _LinkTransform;
    [SerializeField, ReadOnly] protected Transform _LinkTargetTra;
    [SerializeField] protected float _delayTimeToApply;
    [SerializeField] protected Animator _Anim;
    [SerializeField] protected GameObject _FxObj;
    [SerializeField] protected float _RotationSpeed = 1.0f;
    [SerializeField] protected float _RotationRadius = 1.0f;

    public static Dictionary<PlayerCharacter, List<Transform>> _IconLinkTraDic = new Dictionary<PlayerCharacter, List<Transform>>();
    public static Dictionary<PlayerCharacter, Transform> _RotaionTraDic = new Dictionary<PlayerCharacter, Transform>();
    public static Dictionary<PlayerCharacter, Coroutine> _RotaionAnimDic = new Dictionary<PlayerCharacter, Coroutine>();
    /// <summary>
    /// Kept because a coroutine can only be stopped on the MonoBehaviour that started it, which may
    /// be a different instance.
    /// </summary>
    private static Dictionary<PlayerCharacter, MonoBehaviour> _RotaionOwnerDic = new Dictionary<PlayerCharacter, MonoBehaviour>();

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init(player, skillId, slot_no, lv);


        // These overwrite the serialized values, so inspector settings for speed and radius have
        // no effect after Init.
        _RotationSpeed = 2.0f;
        _RotationRadius = 1.2f;

        // Only the first instance initialized for a player creates the container, parented beside
        // this effect and tilted 70 degrees on X.
        if (!_RotaionTraDic.ContainsKey(player))
        {
            var go = new GameObject("_IconRotaionContainer");
            go.transform.parent = transform.parent; // Item container is child of character
            go.transform.SetLocalPosition(0, 0, 0);
            go.transform.SetLocalEulerAngles(70, 0, 0);
            _RotaionTraDic.Add(player, go.transform);
        }

        GameObject anchor = new GameObject(gameObject.name + "_posObj");
        anchor.transform.ResetTransform(_RotaionTraDic[player]);
        _LinkTargetTra = anchor.transform;
        _LinkTransform._TraTarget = _LinkTargetTra;
        _LinkTransform.enabled = false;

        _delayTimeForOnButton = _delayTimeToApply;
        _FxObj.SetActive(false);
        _FxObj.transform.SetLocalPositionZ(-1);
        _Anim.gameObject.SetActive(false);
        // skill action applied end
        _SkillDetail1.OnAppliedAction += (BattleCharacter chara) =>
        {
            AddIconSkillToAnim();
            // Turning the object off first makes its OnEnable run again even when it is already
            // shown.
            if (_Anim.gameObject.activeSelf) _Anim.gameObject.SetActive(false);
            _Anim.gameObject.SetActive(true);
        };
        _SkillDetail1.OnCanceledAction += (BattleCharacter obj) =>
        {
            if (_Anim != null) _Anim.SetTrigger("go_next");
            // realease from list
            ReleaseIconFromAnim();
        };
    }

    protected void AddIconSkillToAnim()
    {
        //check container is vaild
        if (!_IconLinkTraDic.ContainsKey(_Player))
        {
            _IconLinkTraDic.Add(_Player, new List<Transform>());
        }
        //overlap check ( some player's anim called OnApplied function twice called col by unknown reason
        if (_IconLinkTraDic[_Player].Contains(_LinkTargetTra))
            return;

        _IconLinkTraDic[_Player].Add(_LinkTargetTra);
        _LinkTransform.enabled = true;
        AdjustPos();
        if (!_RotaionAnimDic.ContainsKey(_Player))
        {
            var routine = StartCoroutine(RotationAnim());
            _RotaionAnimDic.Add(_Player, routine);
            _RotaionOwnerDic[_Player] = this;
        }
    }

    void AdjustPos()
    {
        var traList = _IconLinkTraDic[_Player];
        if (traList.Count == 0)
        {
            throw new UnityException("_IconLinkTraDic count is 0.");
        }

        // Integer division. With 3 anchors unit is 120, placing them at 0, 120 and 240 degrees,
        // e.g. (1.2, 0), (-0.6, 1.04), (-0.6, -1.04) at radius 1.2. With 7 anchors unit is 51,
        // leaving a slightly wider gap before the first.
        int unit = 360 / traList.Count;
        for (int i = 0; i < traList.Count; i++)
        {
            var tra = traList[i].transform;
            tra.parent = _RotaionTraDic[_Player];
            float angle = unit * i * Mathf.Deg2Rad;
            float newZ = Mathf.Sin(angle) * _RotationRadius;
            float newX = Mathf.Cos(angle) * _RotationRadius;
            tra.SetLocalPosition(newX, newZ, 0);
        }
    }

    IEnumerator RotationAnim()
    {

        // Starting at 0 forces the Y flip on the first pass; Y 180 mirrors the orbit when
        // _direction is not positive.
        int preCharaDir = 0;
        var target = _RotaionTraDic[_Player];

        WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();
        while (true)
        {
            target.localRotation *= Quaternion.Euler(0, 0, _RotationSpeed);

            // Waiting for the end of the frame and then for the next frame gives one rotation step
            // of _RotationSpeed degrees per frame.
            yield return endOfFrame;
            if (preCharaDir != _Player._direction)
            {
                target.SetLocalEulerAnglesY(_Player._direction > 0 ? 0 : 180);
                preCharaDir = _Player._direction;
            }

            yield return null;
        }

    }

    protected void ReleaseIconFromAnim()
    {
        _LinkTransform.enabled = false;
        // Expects the player's list that AddIconSkillToAnim creates.
        _IconLinkTraDic[_Player].Remove(_LinkTargetTra);
        if (_IconLinkTraDic[_Player].Count > 0)
        {
            AdjustPos();
        }
        else
        {
            if (_RotaionAnimDic.ContainsKey(_Player))
            {
                MonoBehaviour owner;
                // Unity's null check also treats a destroyed owner as null.
                if (_RotaionOwnerDic.TryGetValue(_Player, out owner) && owner != null)
                    owner.StopCoroutine(_RotaionAnimDic[_Player]);
                _RotaionOwnerDic.Remove(_Player);
                _RotaionAnimDic.Remove(_Player);
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (_isMine)
        {
            // Clears the shared state for every player, not just this one.
            _IconLinkTraDic.Clear();
            _RotaionTraDic.Clear();
            _RotaionAnimDic.Clear();
            _RotaionOwnerDic.Clear();
        }
    }

    #region ItemFxSyncable members

    public override void SyncCurrentFxState(Dictionary<string, object> data = null)
    {
        // Nothing is sent while _FxObj is hidden or while the base's _effectTimeTimer is below 1.
        if (!_FxObj.activeSelf || _effectTimeTimer < 1f)
            return;
        base.SyncCurrentFxState(data);
    }
    public override void ReceiveCurrentFxSync(Dictionary<string, object> data)
    {
        if (_FxObj.activeSelf)
            return;

        base.ReceiveCurrentFxSync(data);

        if (_FxObj != _Anim.gameObject) _FxObj.SetActive(true);
    }
    #endregion

}
