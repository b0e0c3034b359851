/*
 * On enable, prepares an effect object, adding an EffectManager if it lacks one. It passes the
 * manager the parent setting, the lifetime and this battle character. The object is then activated
 * once _delayTime seconds have passed. The node stays Running throughout, and a null effect object
 * makes both steps do nothing.
 */
using BehaviourMachine;
using System;
using UnityEngine;

namespace BehaviourMachine
{
    [System.Serializable]
    [NodeInfo(
		category = "Extends/Set/",
		icon = "Animation",
		description = "T"
    )]
    public class SetEffectManager : CharacterAction
    {
        /// <summary>
        /// エフェクトのオブジェクト
        /// </summary>
        public GameObject _effectObj;

        /// <summary>
        /// 親への依存をなくすのか
        /// </summary>
        public bool _notAffectedParent;

        /// <summary>
        /// 生存時間
        /// </summary>
        public float _effectTime;

        public float _delayTime;
        
        private float _timer;
        
        public override void OnEnable()
        {
            if (_effectObj == null) return;
            // The timer restarts on each enable, so the delay applies every time the state is
            // entered.
            _timer = 0f;
            
            EffectManager _manager = _effectObj.GetComponent<EffectManager>();
            if (_manager == null)
            {
                _manager = _effectObj.AddComponent<EffectManager>();
            }

            _manager._notAffectedParent = _notAffectedParent;
            _manager._effectTime = _effectTime;
            _manager._character = battleChara;

        }

        public override Status Update()
        {
            if(_effectObj == null) { return Status.Running; }
            
            // If the object becomes inactive again while the node runs, it is reactivated on the
            // next tick because the timer stays past the delay.
            if(_effectObj.activeSelf == false && _timer > _delayTime)
            {
                _effectObj.SetActive(true);
            }
            _timer += Time.deltaTime;
            return Status.Running;
        }
    }
}
