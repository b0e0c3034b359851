/*
 * Keeps _fxObj pinned to the main camera's x and y, at z 0 plus _fxPosOffset, whenever it is
 * active in the hierarchy, and sets the base's button delay from _delayTimeToApply.
 */
using UnityEngine;

public class MonobolteusHammerSkillFx : BaseSkillFx
{
    [SerializeField] GameObject _fxObj;
    [SerializeField] Vector3 _fxPosOffset;
    [SerializeField] float _delayTimeToApply;

    Transform _linkTarget;
    Transform _fxTra;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init(player, skillId, slot_no, lv);
        _delayTimeForOnButton = _delayTimeToApply;
        // Camera.main is read only once, here.
        _linkTarget = Camera.main.transform;
        _fxTra = _fxObj.transform;
    }

    void LateUpdate()
    {
        if (_fxObj.activeInHierarchy)
        {
            Vector3 cameraPos = _linkTarget.position;
            _fxTra.position = new Vector3(cameraPos.x, cameraPos.y, 0) + _fxPosOffset;
        }
    }
}
