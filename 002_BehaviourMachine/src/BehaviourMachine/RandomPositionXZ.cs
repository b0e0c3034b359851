/*
 * Places the game object (itself by default) at a random X and Z inside the _minimum to _maximun
 * box. X falls on the opposite side of 0 from the target and is pushed a further _addX away, while
 * Y is copied from the target. The position is written locally or in world space according to
 * _relativeTo. A missing object, bound or target gives Error.
 */
using System;
using UnityEngine;

namespace BehaviourMachine
{
    [NodeInfo(
		category = "Action/Transform/",
		icon = "Transform",
		description = "Sets a random position in the \"Game Object\""
	)]
    public class RandomPositionXZ : ActionNode
    {

        [VariableInfo(nullLabel = "Use Self", requiredField = false, tooltip = "The game object to set the position")]
        public GameObjectVar _gameObject;

        [VariableInfo(tooltip = "The target object to set the position")]
        public GameObjectVar _target;

        [VariableInfo(tooltip = "The minimum position")]
        public Vector3Var _minimum;

        [VariableInfo(tooltip = "The maximun position")]
        public Vector3Var _maximun;

        [VariableInfo(tooltip = "The minimum distance")]
        public FloatVar _addX;

        [Tooltip("Self, sets the position relative to the parent's position. World, sets the position in world space")]
        public Space _relativeTo = Space.Self;

        public override void Reset()
        {
            _gameObject = new ConcreteGameObjectVar(self);
            _target = new ConcreteGameObjectVar();
            _minimum = new ConcreteVector3Var();
            _maximun = new ConcreteVector3Var();
            _addX = new ConcreteFloatVar();
            _relativeTo = Space.Self;
        }

        public override Status Update()
        {
            Transform _transform = _gameObject.Value != null ? _gameObject.Value.transform : null;

            if (_transform == null || _minimum.isNone || _maximun.isNone || _target.isNone)
            {
                return Status.Error;
            }

            float minOffset = 0, maxOffset = 0, addX = _addX.Value;

            // With the target on the positive side, the X range is cut to minimum.x..0 and shifted
            // by -_addX. Example: min -10, max 10 and addX 2 give a draw in -10..0 minus 2, so
            // -12..-2.
            if (_target.Value.transform.position.x > 0)
            {
                addX = -addX;
                maxOffset = -_maximun.Value.x;
            }
            else
            {
                // With the target at or left of 0, the X range becomes 0..maximum.x, shifted by
                // +_addX.
                minOffset = -_minimum.Value.x;
            }

            //勇者とドラゴンの間にスポーンされないように考慮する必要がある？
            
            Vector3 _pos = new Vector3(UnityEngine.Random.Range(_minimum.Value.x + minOffset , _maximun.Value.x + maxOffset) + addX,
                                       _target.Value.transform.position.y,
                                       UnityEngine.Random.Range(_minimum.Value.z, _maximun.Value.z));
            
            // The shift can push X past the box, so it is clamped back to the edge on that side;
            // in the example, -12 becomes -10.
            if (_target.Value.transform.position.x > 0)
            {
                if (_pos.x < _minimum.Value.x)
                {
                    _pos = new Vector3(_minimum.Value.x, _pos.y, _pos.z);
                }
            }
            else if (_pos.x > _maximun.Value.x)
            {
                _pos = new Vector3(_maximun.Value.x, _pos.y, _pos.z);
            }

            if (_relativeTo == Space.Self)
            {
                _transform.localPosition = _pos;
            }
            else
            {
                _transform.position = _pos;
            }

            return Status.Success;
        }

    }
}
