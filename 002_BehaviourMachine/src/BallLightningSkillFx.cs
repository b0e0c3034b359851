/*
 * Fires pooled bullet child effects after a delay and stops them; Init must run first so each
 * child gets the same player, skill id, slot and level before StartShot reactivates an inactive
 * one.
 */
using UnityEngine;
using System.Linq;

public class BallLightningSkillFx : BaseSkillFx
{
    // 탄환 효과 리스트
    [SerializeField]
    private BallLightningChildSkillFx[] _shotFxList;

    // 발사 딜레이
    [SerializeField]
    private float _delayShot;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init(player, skillId, slot_no, lv);

        // 차일드 스킬 효과도 초기화
        foreach (var fx in _shotFxList)
        {
            fx.Init(player, skillId, slot_no, lv);
        }
    }

    /// <summary>
    /// 총알이 발사됨
    /// </summary>
    public void StartShot()
    {
        // The free child is picked when the delay ends, not when StartShot is called.
        this.WaitThenCallbackRoutine(_delayShot, () =>
        {
            // First throws if no child is inactive, e.g. a third shot while both of two children
            // are live.
            var shotFx = _shotFxList.First(fx => !fx.gameObject.activeSelf);

            // 탄환 실행
            shotFx.gameObject.SetActive(true);
        }); 
    }

    /// <summary>
    /// 스킬을 종료한다.
    /// </summary>
    public void StopShot()
    {
        foreach (var fx in _shotFxList)
        {
            if (fx.gameObject.activeSelf == true)
            {
                fx.Deactivate();
            }
        }
    }
}
