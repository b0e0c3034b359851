/*
 * Drives the earth-wall rock child. Init passes the same player, skill id, slot and level to the
 * child, and StartLiftingRock enables the child after _RockDelay seconds; the child's OnEnable
 * then does the placement and hit windows. The other methods shake the camera after 0.1 s and
 * switch every entry in the player's attack list on or off.
 */
using UnityEngine;

public class EarthWallSkillFx : BaseSkillFx
{
    public EarthWallChildSkillFx _Rock;
    public float _RockDelay = 0f;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init( player,  skillId, slot_no, lv);
        
        // The child is initialised here, before StartLiftingRock can enable it, because its
        // OnEnable uses _Player.
        this._Rock.Init(player, skillId, slot_no, lv);
    }

    public void StartLiftingRock()
    {
        LeanTween.delayedCall(this.gameObject, _RockDelay, () =>
        {
            this._Rock.gameObject.SetActive(true);
        });
    }

    public void ShakeCamera()
    {
        LeanTween.delayedCall(this.gameObject, 0.1f, () =>
        {
            CameraController.instance._CameraShaker.DoShake(0.5f, 0.05f);
        });
    }

    public void DeactivatePlayerAtk()
    {
        for (int i = 0; i < _Player._PlayerAtkList.Length; i++)
        {
            _Player._PlayerAtkList[i].enabled = false;
        }
    }

    public void ActivatePlayerAtk()
    {
        // Returns early on a missing player, a missing list or an empty list before enabling
        // anything.
        if (_Player == null || _Player._PlayerAtkList == null || _Player._PlayerAtkList.Length == 0) return;
        for (int i = 0; i < _Player._PlayerAtkList.Length; i++)
        {
            _Player._PlayerAtkList[i].enabled = true;
        }
    }
}
