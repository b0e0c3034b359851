/*
 * Switches the local player between the main and sub weapon once per activation. Send is called
 * from OnEnable and from every Update, but the firstRun latch lets it act only once until
 * OnDisable clears it.
 */
using System;
using UnityEngine;


namespace BehaviourMachine
{
    [NodeInfo(
        category = "Extends/Action/",
        icon = "Animation",
        description = "Play an animation in the Target. The animation will be played abruptly without any blending. Returns Failure if animation can't be played",
        url = "http://docs.unity3d.com/Documentation/ScriptReference/Animation.Play.html")]
    public class WeaponChangeSwitcher : CharacterAction
    {
        public bool firstRun;

        public WeaponChangeSwitcher()
        {
        }

        public override void OnEnable()
        {
            base.OnEnable();

            firstRun = false;
            Send();
        }

        public override void OnDisable()
        {
            base.OnDisable();

            // Clearing the latch lets the next activation switch again.
            firstRun = false;
        }

        public override Status Update()
        {
            Status base_status = base.Update();
            Send();

            return base_status;
        }
        

        // 武器切り替え処理
        public void Send()
        {
            // Only the local player switches; other clients return without setting firstRun.
            if (!player.isMe) { return; }
            if (firstRun) { return; }

            ChainInfo info = new ChainInfo();
            // The new weapon is the one not currently equipped: with the main weapon equipped, the
            // sub weapon's type is sent and isMain is false.
            if (player._PlayerEvents._isMainEquiped)
            {
                info.type = MEquip.GetEquipWeaponType(player._CurrentSubWeaponEquipId);
            }
            else
            {
                info.type = MEquip.GetEquipWeaponType(player._CurrentMainWeaponEquipId);
            }
            info.isMain = !player._PlayerEvents._isMainEquiped;

            // Each of these three calls reads _isMainEquiped at the moment it is made.
            player._PlayerEvents.OnWeaponChain(info, false);
            player._PlayerEvents.ChangeWeaponAlpha(!player._PlayerEvents._isMainEquiped);
            player._PlayerEvents.SendAttackEvent(player._PlayerEvents._isMainEquiped);

            // _isChanging is set only after the calls above have run.
            player._PlayerEvents._isChanging = true;
            firstRun = true;
        }


    }
}
