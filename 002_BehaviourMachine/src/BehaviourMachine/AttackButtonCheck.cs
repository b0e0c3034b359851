/*
 * Turns the local player's attack, skill and dodge button presses into state machine events. Each
 * button has an int flag on the blackboard under the key from _PressedFlagKey, and the code moves
 * it between 0, 2 (newly pressed), 1 (held or consumed) and 3 (latched). OnEnable creates the
 * flags, finds the UI buttons and may fire a press left over from the previous state. Update
 * advances the flags each tick and calls CheckTransition. CheckTransition resolves the event for
 * the equipped weapon, checks the attack sequence, matches a transition of the tree and sends the
 * event to the root. OnDisable can send an event for a latched flag.
 */
using UnityEngine;

namespace BehaviourMachine
{
    /// <summary>
    /// attackbuttonoperation
    /// </summary>
    [NodeInfo(category = "Extends/Condition/Input/")]
    public class AttackButtonCheck : CharacterAction
    {
        public Blackboard blackboardRef;
        private BattleInput _input;

        public bool EventSend;
        public bool isButtonUpAttack;
        public bool OnDisableEventSend;
        public bool pressedEnable;
        public bool ToAttackFsmEventId;
        public bool EnableToReset;
        private bool _alreadySucceeded;

        /// <summary>
        /// Static, so every instance shares these entries, including the UIButton references filled
        /// in by OnEnable. The order is main attack, sub attack, skill, swipe.
        /// </summary>
        public static AttackButton[] AttackButtonList = new[] {
        new AttackButton(ButtonType.mainAtk, FsmEventId.NEXT_STATE),
        new AttackButton(ButtonType.subAtk, FsmEventId.NEXT_STATE),
        new AttackButton(ButtonType.skill, FsmEventId.TO_SKILL),
        new AttackButton(ButtonType.swipe, FsmEventId.TO_DODGE)
    };

        public AttackButtonCheck() { }

        /// <summary>
        /// The key uses the enum name, so ButtonType.skill becomes "is_pressed_step_skill".
        /// </summary>
        public static string _PressedFlagKey(ButtonType buttontype)
        {
            return "is_pressed_step_" + buttontype.ToString();
        }

        /// <summary>
        /// Also called from OnEnable; flags are cleared only when EnableToReset is set, and the
        /// success latch from the last activation is dropped.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            ResetFlagVar(EnableToReset);
            _alreadySucceeded = false;
        }

        /// <summary>
        /// Also sets blackboardRef, which every other method reads. A missing flag is created at 0,
        /// and an existing one keeps its value unless isClear is true.
        /// </summary>
        public void ResetFlagVar(bool isClear)
        {
            blackboardRef = blackboard as Blackboard;
            // for common state init.
            foreach (var buttonData in AttackButtonList)
            {
                var pressedFlag = blackboardRef.GetIntVar(_PressedFlagKey(buttonData.buttonType));
                if (pressedFlag == null)
                {
                    pressedFlag = blackboardRef.AddIntVar();
                    pressedFlag.name = _PressedFlagKey(buttonData.buttonType);
                    pressedFlag.Value = 0;
                }
                else if (isClear)
                {
                    pressedFlag.Value = 0;
                }
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();
            // Running Reset first makes sure blackboardRef and all four flags exist before the
            // loops below use them.
            Reset();

            // no action if not my character
            if (player != PlayerCharacter.LocalPlayer)
            {
                return;
            }
            if (_input == null)
            {
                if (SingletonMonoBehaviour<BattleInput>.hasInstance)
                    _input = SingletonMonoBehaviour<BattleInput>.instance;
            }
            for (int i = 0; i < AttackButtonList.Length; ++i)
            {
                var index = i;
                if (index == 0)
                {
                    // When the main weapon is equipped, entries 0 and 1 are visited in swapped
                    // order, so the sub attack entry is handled first. Entries 2 and 3 keep their
                    // order.
                    index = (player._PlayerEvents._isMainEquiped ? 1 : 0);
                }
                else if (index == 1)
                {
                    index = (player._PlayerEvents._isMainEquiped ? 0 : 1);
                }
                var buttonData = AttackButtonList[index];

                // Looked up once and then cached in the shared static entry.
                if (buttonData.button == null)
                    buttonData.button = ButtonInputListener.GetButtonObj(_input, buttonData.buttonType);
                // With EnableToReset the flags were just cleared, so there is no earlier press to
                // handle.
                if (EnableToReset)
                {
                    continue;
                }
                var pressedFlag = blackboardRef.GetIntVar(_PressedFlagKey(buttonData.buttonType));
                if (pressedFlag != null)
                {
                    if (buttonData.sendEvent != FsmEventId.NONE)
                    {
                        // A press carried over from the previous state (flag 1, 2 or 3) is tried
                        // at once. On success Update reports Success without reading input again.
                        if ( EventSend == true && isButtonUpAttack == false)
                        {
                            if (pressedFlag.Value == 1
                                || pressedFlag.Value == 2
                                || pressedFlag.Value == 3)
                            {
                                if ( EventSend == false )
                                    continue;

                                // already pressed or imtermediate state.
                                if ( pressedEnable == false &&
                                    pressedFlag.Value == 1 )
                                    continue;

                                if (player == PlayerCharacter.LocalPlayer)
                                {
                                    if (CheckTransition(pressedFlag, buttonData) == true)
                                    {
                                        _alreadySucceeded = true;
                                        return;
                                    }
                                }
                            }
                        }
                        else if (pressedEnable == false)
                        {
                            if (_input.pressed(buttonData.button))
                            {
                                pressedFlag.Value = 1;
                            }
                            else
                            {
                                pressedFlag.Value = 0;
                            }
                        }
                    }
                }
            }
        }

        public override Status Update()
        {
            // Stays Success on every tick until the next OnEnable, whose Reset clears the latch.
            if (_alreadySucceeded)
            {
                return Status.Success;
            }
            base.Update();

            // premise : one button one pressed event not connected to two or more event, or one event from button
            var input = _input;
            if (input == null || player != PlayerCharacter.LocalPlayer)
            {
                return Status.Running;
            }

            for (int i = 0, maxVal = AttackButtonList.Length; i < maxVal; ++i)
            {
                var index = i;
                if (index == 0)
                {
                    index = (player._PlayerEvents._isMainEquiped ? 1 : 0);
                }
                else if (index == 1)
                {
                    index = (player._PlayerEvents._isMainEquiped ? 0 : 1);
                }
                var buttonData = AttackButtonList[i];
                var pressedFlag = blackboardRef.GetIntVar(_PressedFlagKey(buttonData.buttonType));
                if (pressedFlag == null || buttonData.sendEvent == FsmEventId.NONE)
                {
                    continue;
                }
                // In button-up mode the dodge entry is ignored, and so is the attack button of the
                // weapon that is not equipped.
                if (isButtonUpAttack && (
                       (buttonData.sendEvent == FsmEventId.TO_DODGE && isButtonUpAttack == true)||
                       (buttonData.buttonType == ButtonType.subAtk && player._PlayerEvents._isMainEquiped == true) ||
                       (buttonData.buttonType == (int)ButtonType.mainAtk && player._PlayerEvents._isMainEquiped == false)))
                {
                    continue;
                }

                bool isPressed = false;
                // Swipe has no UIButton object, so it is read by its button type.
                if (buttonData.buttonType == ButtonType.swipe)
                {
                    isPressed = input.pressed(ButtonType.swipe);
                }
                else
                {
                    isPressed = input.pressed(buttonData.button);
                }
                // Outside button-up mode a latched 3 stays as it is during this step.
                if (pressedFlag.Value == 3 && !isButtonUpAttack)
                {
                }
                else if (pressedFlag.Value == 1)
                {
                    // transit from pressed to none.
                    if (!isPressed)
                    {
                        pressedFlag.Value = 0;
                    }
                }
                else if (pressedFlag.Value == 2)
                {
                    if (isPressed)
                    {
                        // set pressed;
                        pressedFlag.Value = 1;
                    }
                    else
                    {
                        pressedFlag.Value = 0;
                    }
                }
				else if (isPressed)
				{
					pressedFlag.Value = 2;
				}
                else
                {
                    pressedFlag.Value = 0;
                }
                // pressed restriction.
                if (input.IsPressedRestrict && pressedFlag.Value > 1)
                {
                    pressedFlag.Value = 1;
                }

                // detect event transition
                if (isButtonUpAttack)
                {
                    // In button-up mode with EventSend, a flag that ends this tick at 0 on the
                    // equipped weapon's attack button sends its event. A fresh 2 is latched to 3
                    // instead.
                    if (EventSend == true && pressedFlag.Value == 0)
                    {
                        if (buttonData.buttonType == (int)ButtonType.mainAtk && player._PlayerEvents._isMainEquiped ||
                            buttonData.buttonType == ButtonType.subAtk && player._PlayerEvents._isMainEquiped == false)
                        {
                            bool isActiveCheck = false;
                            // local test check
                            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "BattleSceneTest")
                            {
                                isActiveCheck = true;
                            }
                            else if (player == PlayerCharacter.LocalPlayer)
                            {
                                isActiveCheck = true;
                            }

                            if (isActiveCheck == true)
                            {
                                var buttonFsmEventId = buttonData.sendEvent;
                                if (player._PlayerEvents._isMainEquiped)
                                {
                                    if (buttonData.buttonType == ButtonType.subAtk)
                                    {
                                        buttonFsmEventId = FsmEventId.TO_CHANGE_WEAPON;
                                    }
                                }
                                else if (buttonData.buttonType == (int)ButtonType.mainAtk)
                                {
                                    buttonFsmEventId = FsmEventId.TO_CHANGE_WEAPON;
                                }
                                // The event goes to the root without checking the tree's
                                // transitions, unlike CheckTransition.
                                owner.root.SendEvent((int)buttonFsmEventId);
                                pressedFlag.Value = 0;
                                //ボタンの状態をリセットしないと遷移から戻ってきたままだとボタンのステートがおかしくなる
                                ResetButtonState();
                                return Status.Success;
                            }
                        }
                    }
                    else if (EventSend == true && pressedFlag.Value == 2)
                    {
                        pressedFlag.Value = 3;
                    }
                    else if (EventSend == false && pressedFlag.Value == 0)
                    {
                        pressedFlag.Value = 3;
                    }
                }
                else if (pressedFlag.Value == 1
                     || pressedFlag.Value == 2
                        || pressedFlag.Value == 3)
                {
                    // Without EventSend no event is sent here; a fresh press is only latched to 3.
                    if ( EventSend == false )
                    {
                        if ( pressedFlag.Value == 2 )
                            pressedFlag.Value = 3;
                        continue;
                    }
                    // already pressed or imtermediate state.
                    if ( pressedEnable == false &&
                        pressedFlag.Value == 1 )
                        continue;

                    bool isActiveCheck = false;
                    // local test check
                    if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "BattleSceneTest")
                    {
                        isActiveCheck = true;
                    }
                    // living check
                    else if (player == PlayerCharacter.LocalPlayer)
                    {
                        isActiveCheck = true;
                    }
                    // The first button that causes a transition ends the tick with Success, and
                    // later entries are not checked.
                    if (isActiveCheck == true && CheckTransition(pressedFlag, buttonData) == true)
                    {
                        return Status.Success;
                    }
                }
            }
            return Status.Running;
        }

        /// <summary>
        /// 押されているボタンが次の状態へ移行するステートをサーチ
        /// </summary>
        /// <param name="buttonData"></param>
        public bool CheckTransition(IntVar flagVar, AttackButton buttonData)
        {
            var buttonFsmEventId = buttonData.sendEvent;
            // no specific send event, will referenced by weapon type
            if (buttonFsmEventId == FsmEventId.NEXT_STATE)
            {
                if (buttonData.buttonType == ButtonType.mainAtk)
                {
                    if (ToAttackFsmEventId)
                    {
                        if (!player._PlayerEvents._isMainEquiped)
                        {
                            buttonFsmEventId = FsmEventId.TO_CHANGE_WEAPON;
                        }
                        else
                        {
                            buttonFsmEventId = FsmEventId.TO_ATTACK;
                        }
                    }
                    else
                    {
                        if (!player._PlayerEvents._isMainEquiped)
                        {
                            buttonFsmEventId = FsmEventId.TO_CHANGE_WEAPON;
                        }
                    }
                }
                else if (buttonData.buttonType == ButtonType.subAtk)
                {
                    if (ToAttackFsmEventId)
                    {
                        if (player._PlayerEvents._isMainEquiped)
                        {
                            buttonFsmEventId = FsmEventId.TO_CHANGE_WEAPON;
                        }
                        else
                        {
                            buttonFsmEventId = FsmEventId.TO_SUB_ATTACK;
                        }
                    }
                    else
                    {
                        if (player._PlayerEvents._isMainEquiped)
                        {
                            buttonFsmEventId = FsmEventId.TO_CHANGE_WEAPON;
                        }
                    }
                }

                // When NextAttackSequence fails, or the sequence limit is reached (not checked for
                // a weapon change), the flag goes to 0 and the press is dropped rather than kept
                // for later.
                if (buttonFsmEventId == FsmEventId.NEXT_STATE)
                {
                    if (!player.NextAttackSequence(player._PlayerEvents._isMainEquiped)
                        || player.isLinitAttackSequence)
                    {
                        flagVar.Value = 0;
                        return false;
                    }

                }
                else if (buttonFsmEventId == FsmEventId.TO_CHANGE_WEAPON)
                {
                    if (!player.NextAttackSequence(!player._PlayerEvents._isMainEquiped))
                    {
                        flagVar.Value = 0;
                        return false;
                    }
                }
                else if (buttonFsmEventId == FsmEventId.TO_ATTACK)
                {
                    if (!player.NextAttackSequence(true)
                        || player.isLinitAttackSequence)
                    {
                        flagVar.Value = 0;
                        return false;
                    }
                }
                else if (buttonFsmEventId == FsmEventId.TO_SUB_ATTACK)
                {
                    if (!player.NextAttackSequence(false)
                        || player.isLinitAttackSequence)
                    {
                        flagVar.Value = 0;
                        return false;
                    }
                }
            }
            // state transit event send
            foreach (var transit in tree.transitions)
            {
                if (transit.eventID == (int)buttonFsmEventId)
                {
                    // special events
                    if (buttonFsmEventId == FsmEventId.TO_ATTACK ||
                        buttonFsmEventId == FsmEventId.TO_SUB_ATTACK ||
                        buttonFsmEventId == FsmEventId.TO_CHANGE_WEAPON)
                    {
                        // While parts_Rengeki_Tuto.isAlive is true, this calls
                        // SetPressedDisable(1.0f) on BattleInput.
                        if (parts_Rengeki_Tuto.isAlive)
                        {
                            SingletonMonoBehaviour<BattleInput>.instance.SetPressedDisable(1.0f);
                        }
                        //武器・技の入力情報を登録。設定されている技の条件を満たしているかどうか判定するために
                        var chainInfo = new ChainInfo();
                        // The weapon type comes from the equip id of whichever weapon is equipped.
                        chainInfo.type = MEquip.GetEquipWeaponType(player._PlayerEvents._isMainEquiped ? player._CurrentMainWeaponEquipId : player._CurrentSubWeaponEquipId);
                        chainInfo.isMain = player._PlayerEvents._isMainEquiped;
                        player._PlayerEvents.OnWeaponChain(chainInfo);
                    }
                    else if (buttonFsmEventId == FsmEventId.TO_DODGE)
                    {
                        // if destroy check
                        if (player._CurrentWeaponChain.Count < 1)
                        {
                        }
                        else
                        {
                            player._PlayerEvents.OnAttackSequenceUp(false);
                        }
                    }
                    else if (buttonFsmEventId == FsmEventId.TO_SKILL)
                    {
                        int skillGauge = player._PlayerEvents._isMainEquiped ? player._mainSkillGauge :
                            player._subSkillGauge;
                        // The skill needs a gauge of at least 1 on the equipped weapon and an
                        // enabled collider on the skill button. Otherwise true is returned with no
                        // event and the flag unchanged.
                        if (skillGauge >= 1 && _input && _input._skillBtn && _input._skillBtn.GetComponent<Collider>() && _input._skillBtn.GetComponent<Collider>().enabled)
                        {
                            SingletonMonoBehaviour<SkillManager>.instance.OnButton(player);
                        }
                        else
                        {
                            return true;
                        }
                    }

                    owner.root.SendEvent((int)buttonFsmEventId);
                    // Marking the flag as 1 stops a held button from firing again before it is
                    // released.
                    flagVar.Value = 1;
                    return true;
                }
            }

            return false;
        }

        public override void OnDisable()
        {
            base.OnDisable();

            // no action if not my character
            if (player != PlayerCharacter.LocalPlayer)
            {
                return;
            }
            // In button-up mode with OnDisableEventSend, the first flag latched at 3 on the
            // equipped weapon's attack button sends its own event, if the tree has that
            // transition, and ends the method. Flags that do not meet the full condition are
            // cleared to 0 when OnDisableEventSend is set.
            foreach (var buttonData in AttackButtonList)
            {
                var pressedFlag = blackboardRef.GetIntVar(_PressedFlagKey(buttonData.buttonType));
                if (pressedFlag != null && buttonData.sendEvent != FsmEventId.NONE && OnDisableEventSend && isButtonUpAttack && pressedFlag.Value == 3)
                {
                    if (isButtonUpAttack && pressedFlag.Value == 3)
                    {
                        if (buttonData.buttonType == (int)ButtonType.mainAtk && player._PlayerEvents._isMainEquiped ||
                            buttonData.buttonType == ButtonType.subAtk && player._PlayerEvents._isMainEquiped == false)
                        {
                            if (player == PlayerCharacter.LocalPlayer)
                            {
                                var buttonFsmEventId = buttonData.sendEvent;
                                foreach (var transit in tree.transitions)
                                {
                                    if (transit.eventID == (int)buttonFsmEventId)
                                    {
                                        owner.root.SendEvent((int)buttonFsmEventId);
                                        pressedFlag.Value = 0;
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (pressedFlag != null && OnDisableEventSend)
                {
                    pressedFlag.Value = 0;
                }
            }
        }

        /// <summary>
        /// Clears every flag whose entry has an event other than NONE; all four shown entries have
        /// one.
        /// </summary>
        public void ResetButtonState()
        {
            foreach (var buttonData in AttackButtonList)
            {
                var pressedFlag = blackboardRef.GetIntVar(_PressedFlagKey(buttonData.buttonType));
                if (pressedFlag != null)
                {
                    if (buttonData.sendEvent != FsmEventId.NONE)
                    {
                        pressedFlag.Value = 0;
                    }
                }
            }

        }

        /// <summary>
        /// Pairs a button type with its default event; button is the UI object found when OnEnable
        /// first runs.
        /// </summary>
        public class AttackButton
        {
            public ButtonType buttonType;
            public FsmEventId sendEvent;
            public UIButton button;

            public AttackButton(ButtonType buttonType, FsmEventId sendEvent)
            {
                this.buttonType = buttonType;
                this.sendEvent = sendEvent;
            }
        }
    }
}
