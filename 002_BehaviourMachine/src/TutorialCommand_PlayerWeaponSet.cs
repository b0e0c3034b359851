/*
 * Replaces the local player's main and sub weapons with set equipment. Awake resolves both ids to
 * master data and dummy user equipment, then starts asynchronous loads of their weapon atlases
 * while counting requests and completions. OnInit only resets flags. OnRun waits until every
 * requested atlas has loaded and the skeleton atlas changer is idle. It then applies both weapons
 * once to user data and the player, sets default skills, and rebuilds the state machines and
 * battle parameters. It reports done when UpdateAvatar's callback fires.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TutorialCommand_PlayerWeaponSet : TutorialCommandCompornent
{
    public string playerMainWeaponId;
    public string playerSubWeaponId;

    /// <summary>
    /// User equipment read in Awake before it is replaced; nothing in this component writes it
    /// back.
    /// </summary>
    public TUserEquip _backMainEquip;
    public TUserEquip _backSubEquip;

    MEquip mainEquip;
    MEquip subEquip;

    TUserEquip mainTUserEquip;
    TUserEquip subTUserEquip;

    /// <summary>
    /// Hold the loaded atlases; this component only assigns them.
    /// </summary>
    AtlasAsset preloadMain;
    AtlasAsset preloadSub;
    /// <summary>
    /// WeaponAtlasLoad increments requested when it starts and loaded when its asset arrives, and
    /// OnRun proceeds only when the two are equal. Example: a main weapon plus a sub weapon other
    /// than the literal gives 2 requests, and OnRun waits for both callbacks.
    /// </summary>
    int requested = 0;
    int loaded = 0;

    /// <summary>
    /// isUpdating makes the apply block in OnRun run once; done is raised only by UpdateAvatar's
    /// callback.
    /// </summary>
    bool isUpdating;
    bool done;

    private void Awake()
    {
        requested = loaded = 0;

        // An empty id from the inspector is replaced by a literal id; a null id is not replaced
        // and skips the lookups below.
        if (playerMainWeaponId == string.Empty)
        {
            playerMainWeaponId = "11100010";
        }
        if (playerSubWeaponId == string.Empty)
        {
            playerSubWeaponId = "10000000";
        }

        // メイン武器
        if (!string.IsNullOrEmpty(playerMainWeaponId))
        {
            MEquip main = DatabaseHelper.GetMEquipById(playerMainWeaponId);
            // A failed lookup only logs, leaving mainEquip and mainTUserEquip null, and OnRun
            // still assigns those nulls to the player.
            if (main != null)
            {
                _backMainEquip = UserDataManager.equipMain;
                mainEquip = main;
                mainTUserEquip = main.GetDummyTUserEquip(0);
            }
            else
            {
                Debug.LogError("invalid MainWeaponId :" + playerMainWeaponId);
            }
        }

        // サブ武器
        if (!string.IsNullOrEmpty(playerSubWeaponId))
        {
            MEquip sub = DatabaseHelper.GetMEquipById(playerSubWeaponId);
            if (sub != null)
            {
                _backSubEquip = UserDataManager.equipSub;
                subEquip = sub;
                subTUserEquip = sub.GetDummyTUserEquip(0);
            }
            else
            {
                Debug.LogError("invalid SubWeaponId :" + playerSubWeaponId);
            }
        }
        // The coroutine runs to its first yield inside StartCoroutine, so requested is already
        // counted before OnRun can compare it.
        StartCoroutine(WeaponAtlasLoad(playerMainWeaponId, true));
        // No sub atlas is loaded for the literal "10000000"; OnRun also skips the sub skill for
        // the same literal.
        if (playerSubWeaponId != "10000000")
        {
            StartCoroutine(WeaponAtlasLoad(playerSubWeaponId, false));
        }
    }

    public override bool OnInit()
    {
        isUpdating = done = false;
        return false;
    }

    /// <summary>
    /// Takes the first default slot with active_flag 1 for the weapon, builds ActiveSkillInfo from
    /// its skill id, level and the slot name "main1" or "sub1", and prepares the skill with the
    /// master skill's effect prefab. Without an active slot, the player's skills are left
    /// unchanged.
    /// </summary>
    void SkillSet(string equipId, bool ismain)
    {
        string skillPos;
        if (ismain)
        {
            skillPos = "main1";
        }
        else
        {
            skillPos = "sub1";
        }

        IList<MEquipSlotDefault> equipSlot = null;
        equipSlot = DatabaseHelper.GetEquipSlotDefault(equipId.ToInt());
        MEquipSlotDefault defaultSlot = equipSlot.FirstOrDefault(s => s.active_flag == 1);

        if (defaultSlot != null)
        {
            int id = defaultSlot.skill_id;
            var skill = DatabaseHelper.GetMSkillById(id.ToString());
            string activeSkillId = id.ToString();
            if (ismain)
            {
                PlayerCharacter.LocalPlayer._activeSkillInfoMain = new PlayerCharacter.ActiveSkillInfo(int.Parse(activeSkillId), defaultSlot.lv, skillPos);
            }
            else
            {
                PlayerCharacter.LocalPlayer._activeSkillInfoSub = new PlayerCharacter.ActiveSkillInfo(int.Parse(activeSkillId), defaultSlot.lv, skillPos);
            }

            PlayerCharacter.LocalPlayer._SkillSwitcher.PrepareActiveSkill(defaultSlot.skill_id, skillPos, defaultSlot.lv, skill.effect_prefab);
        }
    }

    private IEnumerator WeaponAtlasLoad(string aId, bool isMain)
    {
        string category = "player_atlas_weapon"; // resources/PlayerAtlas/weapon/なので、それ以下のパスをここで指定
        // Example: an id X gives "PlayerAtlas/weapon/X/X_Atlas".
        string path = "PlayerAtlas/weapon/" + aId + "/" + aId + "_Atlas";
        requested++;
        // With a ResourceManager the asset arrives in its callback; otherwise Resources.LoadAsync
        // is polled once per frame. Either path stores the asset and increments loaded.
        if (SingletonMonoBehaviour<ResourceManager>.hasInstance)
        {
            SingletonMonoBehaviour<ResourceManager>.instance.getResourceAsync<AtlasAsset>(category, path, (AtlasAsset res) =>
            {
                if (isMain)
                {
                    preloadMain = res;
                }
                else
                {
                    preloadSub = res;
                }
                loaded++;
            });
        }
        else
        {
            ResourceRequest req = Resources.LoadAsync(path);
            while (!req.isDone)
            {
                yield return 0;
            }
            if (isMain)
            {
                preloadMain = req.asset as AtlasAsset;

            }
            else
            {
                preloadSub = req.asset as AtlasAsset;
            }
            loaded++;
        }

        yield break;
    }

    public override bool OnRun()
    {
        // This block runs on the first call at which all atlases are loaded and the skeleton
        // changer is idle, and isUpdating keeps later calls from running it again.
        if (requested == loaded && !isUpdating && !PlayerCharacter.LocalPlayer.playerSkeletonAtlasChanger.isLoading)
        {
            isUpdating = true;

            // Set
            UserDataManager.equipMain = mainTUserEquip;
            PlayerCharacter.LocalPlayer._CurrentMainWeaponMEquip = mainEquip;
            PlayerCharacter.LocalPlayer._AvatarInfo._EquipMain = playerMainWeaponId;
            PlayerCharacter.LocalPlayer._CurrentMainWeaponEquipId = playerMainWeaponId;

            // スキルセット
            SkillSet(playerMainWeaponId, true);

            UserDataManager.equipSub = subTUserEquip;
            PlayerCharacter.LocalPlayer._CurrentSubWeaponMEquip = subEquip;
            PlayerCharacter.LocalPlayer._AvatarInfo._EquipSub = playerSubWeaponId;
            PlayerCharacter.LocalPlayer._CurrentSubWeaponEquipId = playerSubWeaponId;

            // スキルセット
            if (playerSubWeaponId != "10000000")
            {
                SkillSet(playerSubWeaponId, false);
            }

            // State machines are switched for both weapon types and reconnected to the state list,
            // then battle parameters are rebuilt and updated for the hand in use.
            PlayerCharacter.LocalPlayer._StateSwitcher.SwitchFsms(MEquip.GetEquipWeaponType(playerMainWeaponId), MEquip.GetEquipWeaponType(playerSubWeaponId));

            PlayerCharacter.LocalPlayer._StateSwitcher.ResetFsmConnectionToChildren(PlayerCharacter.LocalPlayer._PlayerEvents._StateList);
            PlayerCharacter.LocalPlayer.InitBattleParam();
            PlayerCharacter.LocalPlayer.UpdateBattleParamWithWeaponSwitch(PlayerCharacter.LocalPlayer._PlayerEvents._isMainEquiped);

            PlayerCharacter.LocalPlayer.UpdateAvatar(() =>
            {
                done = true;
            });

            if (SingletonMonoBehaviour<SkillMeter>.hasInstance)
            {
                SkillMeter.instance.CheckCoolTimeValue(PlayerCharacter.LocalPlayer);
            }

            SkillMeter.instance._ComboGaugeMainValue = 1;
            SkillMeter.instance._ComboGaugeSubValue = 1;
            // Turning the state machine object off and on runs Unity's disable and enable cycle on
            // its components.
            PlayerCharacter.LocalPlayer._fsm.gameObject.SetActive(false);
            PlayerCharacter.LocalPlayer._fsm.gameObject.SetActive(true);

            // ボタンのON
            BattleInput.instance.ActiveButtons(true);
        }

        // Stays false until the avatar update's callback; later calls only report that flag.
        return done;
    }

    /// <summary>
    /// コマンドの終了処理
    /// </summary>
    public override void OnFinish()
    {
        base.OnFinish();
    }
}
