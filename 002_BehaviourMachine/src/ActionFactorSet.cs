/*
 * Holds per-action tuning values (ActionFactor) for a battle character, keyed by state name. In
 * the editor, AwakeEdit gathers the character's child state machines by kind. Setting _ResetFlag
 * makes OnValidateEdit rebuild _ActionFactorList from those machines' state names, keeping old
 * entries whose names still match. At runtime AwakeRun turns the list into a dictionary, and the
 * indexer looks up a factor by action name, falling back to _DefaultFactor.
 */
using System;
using System.Collections.Generic;
using BehaviourMachine;
using UnityEngine;

using System.Linq;

public class ActionFactorSet : DefaultManagedExecInEdit
{
    [SerializeField]
    private BattleCharacter _BattleCharacter;

    [SerializeField]
    private StateMachine[] _FsmList;

    [SerializeField]
    private StateMachine[] _ExList;

    [SerializeField]
    private StateMachine[] _CWeaponList;

    /// <summary>
    /// Works as a one-shot inspector switch: OnValidateEdit rebuilds the list when it is true and
    /// then sets it back to false.
    /// </summary>
    [SerializeField]
    private bool _ResetFlag;

    [SerializeField]
    private List<ActionFactor> _ActionFactorList;

    [SerializeField]
    private ActionFactor _DefaultFactor = ActionFactor.defaultValue;

    private Dictionary<string, ActionFactor> _ActionFactorDic;



    protected override void AwakeEdit()
    {
        base.AwakeEdit();
        _BattleCharacter = GetComponent<BattleCharacter>();
        // Which child machines count depends on character type. Bosses take those whose name
        // contains "Atk", enemies take every child machine, and other characters fill three lists
        // with machines named exactly "Attack", "EX" and "ChangeWeapon". The true argument
        // includes inactive children.
        if (_BattleCharacter is BossCharacter)
        {
            _FsmList = GetComponentsInChildren<StateMachine>(true)
                .Where(fsm => fsm.name.Contains("Atk")).ToArray();
        }
        else if (_BattleCharacter is EnemyCharacter)
        {
            _FsmList = GetComponentsInChildren<StateMachine>(true);
        }
        else
        {
            _FsmList = GetComponentsInChildren<StateMachine>(true)
                .Where(fsm => fsm.name.Equals("Attack")).ToArray();
            _ExList = GetComponentsInChildren<StateMachine>(true)
                .Where(fsm => fsm.name.Equals("EX")).ToArray();
            _CWeaponList = GetComponentsInChildren<StateMachine>(true)
                .Where(fsm => fsm.name.Equals("ChangeWeapon")).ToArray();
        }
    }

    protected override void AwakeRun()
    {
        base.AwakeRun();
        _ActionFactorDic = new Dictionary<string, ActionFactor>();
        foreach (var actionFactor in _ActionFactorList)
        {
            // When several entries share an action name, only the first in list order is kept, and
            // Add never sees a duplicate key.
            if (!_ActionFactorDic.ContainsKey(actionFactor.action_name))
            {
                _ActionFactorDic.Add(actionFactor.action_name, actionFactor);
            }
        }
    }

    public ActionFactor this[string action_name]
    {
        get
        {
            // Unknown action names get _DefaultFactor. The dictionary is created only in AwakeRun,
            // so lookups depend on that having run.
            if (_ActionFactorDic.ContainsKey(action_name))
            {
                return _ActionFactorDic[action_name];
            }
            return _DefaultFactor;
        }
    }

    protected override void OnValidateEdit()
    {
        if (_ResetFlag)
        {
            // The old list is copied before clearing so existing values carry over to states whose
            // names are unchanged. Entries for states that no longer exist are dropped.
            var tempList = new List<ActionFactor>(_ActionFactorList);
            _ActionFactorList.Clear();

            foreach (var fsm in _FsmList)
            {
                foreach (var state in fsm.states)
                {
                    // Only these two spellings are checked, so "Atk01" and "jumpatk" qualify but
                    // "ATK01" does not.
                    if (state.stateName.Contains("Atk") || state.stateName.Contains("atk"))
                    {
                        var actionFactor = tempList.FirstOrDefault(f => f.action_name.Equals(state.stateName));
                        // When no old entry has this name, FirstOrDefault yields the default
                        // value, and a fresh factor named after the state replaces it.
                        if (actionFactor.Equals(default(ActionFactor)))
                        {
                            actionFactor = new ActionFactor(state.stateName);
                        }
                        _ActionFactorList.Add(actionFactor);
                    }
                }
            }

            foreach (var exfsm in _ExList)
            {
                foreach (var state in exfsm.states)
                {
                    if (state.stateName.Contains("EX") || state.stateName.Contains("ex"))
                    {
                        var actionFactor =
                            tempList.FirstOrDefault(
                                f => f.action_name.Equals(state.stateName));
                        if (actionFactor.Equals(default(ActionFactor)))
                        {
                            actionFactor = new ActionFactor(state.stateName);
                        }
                        _ActionFactorList.Add(actionFactor);
                    }
                }
            }

            foreach (var exfsm in _CWeaponList)
            {
                foreach (var state in exfsm.states)
                {
                    if (state.stateName.Contains("ChangeWeapon"))
                    {
                        var actionMotion =
                            tempList.FirstOrDefault(
                                f => f.action_name.Equals(state.stateName));
                        if (actionMotion.Equals(default(ActionFactor)))
                        {
                            actionMotion = new ActionFactor(state.stateName);
                        }
                        _ActionFactorList.Add(actionMotion);
                    }
                }
            }

            _ResetFlag = false;
        }
    }


}
