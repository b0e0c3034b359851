using UnityEngine;
using System.Linq;

public class AccretionDiskSkillFx : BaseSkillFx
{
    // 탄환 효과 리스트
    public AccretionDiskChildSkillFx[] _shotFxList;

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
        // Takes the first inactive projectile. If all are active, First throws
        // InvalidOperationException, so the array size caps the shots in flight.
        var shotFx = _shotFxList.First(fx => !fx.gameObject.activeSelf);

        // 탄환 실행
        shotFx.gameObject.SetActive(true);
    }

    /// <summary>
    /// 스킬을 종료한다.
    /// </summary>
    public void StopShot()
    {
        // Every projectile gets Deactivate, idle ones included.
        foreach (var fx in _shotFxList)
        {
            fx.Deactivate();
        }
    }
}
