/*
 * Dashes an enemy toward a target point chosen once in Start, with the speed itself taken from the
 * MonsterEvents component. Start enables speed counting and records the position. With
 * InheritVector it reuses the previous target stored in _BoostActionParam; otherwise it builds a
 * new target from the flags, the offset, an optional random y shift and the movable area. It then
 * writes angle, speeds and target into that shared parameter block. On the Photon master client,
 * Update advances the parameters, moves toward the target pushed out by X_EndLineOffset at
 * CharacterSpeed, and feeds the distance moved into the speed count; other clients only feed the
 * count from actualPosition. Passing the end line turns counting off and sends _onSuccess.
 */
using UnityEngine;
namespace BehaviourMachine
{
	[NodeInfo(
		category = "Extends/Move/",
	    icon = "Animation",
	    description = "T")]
	public class OutsideBoostAction : CharacterAction
    {
		[VariableInfo(
		    requiredField = false,
		    nullLabel = "Don't Send",
		    tooltip = "Event to send to the root parent when the condition is met")]
		public FsmEvent _onSuccess;

        private MonsterEvents _events;

        public float initialSpeed = 1f;
        public float maxSpeed =1f;
        public Vector3Var targetPos;
        /// <summary>
        /// Only the first set option among dependDirection, the two screen-end flags,
        /// target_fieldMin and target_fieldMax is used, in that order; each puts the target on an
        /// edge of movableRect at the character's y and z.
        /// </summary>
        public bool dependDirection = false;
        public bool screenEndLongDistance = false;
        public bool screenEndShortDistance = false;
        public bool target_fieldMin = false;
        public bool target_fieldMax = false;
        public Vector3Var targetOffset;
        public float acceleration;
        public float minSpeed;
        public float Y_deflection;
        /// <summary>
        /// Moves the finish line past the target in the facing direction; both the move in Update
        /// and CheckSuccess use it.
        /// </summary>
        public float X_EndLineOffset;
        /// <summary>
        /// When set, Start keeps the target and angle already in _BoostActionParam and changes only
        /// its acceleration and speed limits.
        /// </summary>
        public bool InheritVector;
        
        
        float curSpeed;
        float random;
        Vector3 curTargetPos;
        Vector3 oldCharaPos;
        Vector3 moveVector;
        Vector3 moveVec_normalized;
        Bounds movableArea;

        public override void Start(){
            
            if (_events == null)
            {
                _events = enemy._MonsterEvents;
            }

            // Counting starts here and is turned off only when the dash succeeds.
            _events.SpeedCountEnable();
            
            oldCharaPos = character.transform.position;

            if (InheritVector)
            {
                curTargetPos = _events._BoostActionParam.targetPos;
                _events._BoostActionParam.acceleration = acceleration;
                _events._BoostActionParam.MaxSpeed = maxSpeed;
                _events._BoostActionParam.MinSpeed = minSpeed;
                return;
            }

            // Bounds of the current background area, used for the y shift and for clamping the
            // target.
            movableArea = BackgroundInfo._CurMovableArea;

            if (dependDirection)
            {
                if (character._direction < 0)
                {
                    targetPos.Value = new Vector3(character.movableRect.xMin, character.transform.position.y, character.transform.position.z);
                }
                else
                {
                    targetPos.Value = new Vector3(character.movableRect.xMax, character.transform.position.y, character.transform.position.z);
                }
            }
            else if(screenEndLongDistance)
            {
                // Goes to the farther edge: with xMin -5, xMax 5 and x 2, xMax is 3 away and xMin
                // 7 away, so the target is xMin; a tie picks xMax.
                if (Mathf.Abs(character.movableRect.xMax - character.transform.position.x) < Mathf.Abs(character.movableRect.xMin - character.transform.position.x))
                {
                    targetPos.Value = new Vector3(character.movableRect.xMin, character.transform.position.y, character.transform.position.z);
                }
                else
                {
                    targetPos.Value = new Vector3(character.movableRect.xMax, character.transform.position.y, character.transform.position.z);
                }
            }
            else if (screenEndShortDistance)
            {
                // Goes to the nearer edge, which is xMax in the same example; a tie also picks
                // xMax.
                if (Mathf.Abs(character.movableRect.xMax - character.transform.position.x) >Mathf.Abs( character.movableRect.xMin - character.transform.position.x))
                {
                    targetPos.Value = new Vector3(character.movableRect.xMin, character.transform.position.y, character.transform.position.z);
                }
                else
                {
                    targetPos.Value = new Vector3(character.movableRect.xMax, character.transform.position.y, character.transform.position.z);
                }
            }
            else if(target_fieldMin)
            {
                targetPos.Value = new Vector3(character.movableRect.xMin, character.transform.position.y, character.transform.position.z);
            }
            else if (target_fieldMax)
            {
                targetPos.Value = new Vector3(character.movableRect.xMax, character.transform.position.y, character.transform.position.z);
            }
            else if(targetPos.isNone)
            {
                // With no flag and no stored value, the target is the current position; a value
                // set elsewhere is kept.
                targetPos.Value = character.transform.position;
            }

            // The whole offset is multiplied by the direction, so (2, 1, 0) facing -1 becomes (-2,
            // -1, 0).
            curTargetPos = targetPos.Value + targetOffset.Value * character._direction;

            if (Y_deflection != 0)
            {
                // Below the middle third of the area the shift leans upward, from -Y/2 to 2Y;
                // above it the shift leans downward; inside it the shift spans -Y to Y.
                if (character.transform.position.y < movableArea.center.y - movableArea.size.y / 6)
                {
                    random = Random.Range(-Y_deflection/2, Y_deflection*2);               
                }
                else if (character.transform.position.y > movableArea.center.y + movableArea.size.y / 6)
                {
                    random = Random.Range(-Y_deflection*2, Y_deflection/2);          
                }
                else
                {
                    random = Random.Range(-Y_deflection, Y_deflection);          
                }                

                // A shift that would leave the area becomes the distance from the character's y to
                // that edge.
                if (curTargetPos.y + random > movableArea.center.y + movableArea.size.y / 2)
                {
                    random = (movableArea.center.y + movableArea.size.y / 2) - character.transform.position.y;
                }
                else if (curTargetPos.y + random < movableArea.center.y - movableArea.size.y / 2)
                {
                    random = (movableArea.center.y - movableArea.size.y / 2) - character.transform.position.y;
                }
                // z gets the same shift as y.
                curTargetPos = new Vector3(curTargetPos.x, curTargetPos.y + random, curTargetPos.z + random);
            }
            moveVector = curTargetPos - character.transform.position;

            // ignoreMovable skips only the horizontal clamp; the vertical clamp below always
            // applies.
            if (!character.ignoreMovable)
            {
                if (curTargetPos.x > movableArea.center.x + movableArea.size.x / 2)
                {
                    AdjustVector(true, movableArea.center.x + movableArea.size.x / 2);
                }
                else if (curTargetPos.x < movableArea.center.x - movableArea.size.x / 2)
                {
                    AdjustVector(true, movableArea.center.x - movableArea.size.x / 2);
                }
            }

            if(curTargetPos.y > movableArea.center.y + movableArea.size.y /2)
            {
                AdjustVector(false, movableArea.center.y + movableArea.size.y / 2);
            }
            else if(curTargetPos.y < movableArea.center.y - movableArea.size.y / 2)
            {
                AdjustVector(false, movableArea.center.y - movableArea.size.y / 2);
            }

            if (character._direction < 0)
            {
                // Mirroring x for a left-facing character makes the angle relative to the facing
                // direction.
                moveVector.x *= -1;
            }

            // Mathf.Atan2 gives the angle in radians.
            _events._BoostActionParam.angle = Mathf.Atan2(moveVector.y, moveVector.x);
            _events._BoostActionParam.acceleration = acceleration;
            _events._BoostActionParam.InitialSpd = initialSpeed;
            _events._BoostActionParam.MaxSpeed = maxSpeed;
            _events._BoostActionParam.MinSpeed = minSpeed;
            _events._BoostActionParam.targetPos = curTargetPos;


        }

        public override Status Update()
        {
            if (!PhotonNetwork.isMasterClient)
		    {
				// battleChara is tested with Unity's object-to-bool conversion.
				if(battleChara)
				{
				_events.SpeedCountUpdate(battleChara.actualPosition - oldCharaPos);
				oldCharaPos = battleChara.actualPosition;
				}
			    return Status.Success;
		    }

            Status baseStatus = base.Update();
            if(character.IsPausing())
            {
                return baseStatus;
            }

            _events._BoostActionParam.Update();
            // MoveTowards never overshoots the end point, which lies on the finish line, so the
            // success test can rely on reaching it.
            Vector3 endPos = curTargetPos;
            // Example: target x 4, offset 0.5 and facing 1 give an end point at 4.5.
            endPos.x += character._direction < 0 ? -X_EndLineOffset : X_EndLineOffset;
            character.transform.position =  Vector3.MoveTowards(character.transform.position, endPos, _events.CharacterSpeed * Time.deltaTime);

			_events.SpeedCountUpdate(character.transform.position - oldCharaPos);

            if (CheckSuccess())
            {
                _events.SpeedCountDisable();
                tree.SendEventMasterOnly(_onSuccess.id);
                // Returning here leaves oldCharaPos unchanged on the finishing tick.
                return status;
            }

            oldCharaPos = character.transform.position;

            return baseStatus;
        }

        protected virtual bool CheckSuccess()
        {
            float charaPosX = character.transform.position.x;

            if (character._direction < 0)
            {
                // Rounding to five decimals toward the direction of travel lets a position a hair
                // short of the line count as reached: 4.499996 facing right becomes 4.5 and passes
                // an end line at 4.5.
                charaPosX = Mathf.Floor(charaPosX * 100000) / 100000;
            }
            else
            {
                charaPosX = Mathf.Ceil(charaPosX * 100000) / 100000;
            }

            if (character._direction < 0)
            {
                return charaPosX <= curTargetPos.x - X_EndLineOffset;
            }
            else
            {
                return charaPosX >= curTargetPos.x + X_EndLineOffset;
            }
        }

        /// <summary>
        /// Pulls the target back to an edge of the movable area and rescales moveVector; criteria
        /// true works on x, false on y. hyperscale2 is the overshoot as a share of moveVector's
        /// length on that axis, for example target x 12, edge 10 and moveVector.x 8 give 0.25. The
        /// target is then moved back by that share of the rescaled vector, with z following the y
        /// part.
        /// </summary>
        void AdjustVector(bool criteria, float adjustPoint)
        {
            float hyperscale;
            float hyperscale2;

            Vector3 moveVec_normarized = moveVector.normalized;
            moveVec_normarized.y *= character._direction;

            if (criteria)
            {
                hyperscale = Mathf.Abs((adjustPoint - character.transform.position.x) / (moveVector.x - character.transform.position.x));
                hyperscale2 = Mathf.Abs(curTargetPos.x - adjustPoint) / Mathf.Abs(moveVector.x);
            }
            else
            {
                hyperscale = Mathf.Abs((adjustPoint - character.transform.position.y) / (moveVector.y - character.transform.position.y));
                hyperscale2 = Mathf.Abs(curTargetPos.y - adjustPoint) / Mathf.Abs(moveVector.y);
            }

            moveVector *= hyperscale;
            curTargetPos = new Vector3(curTargetPos.x - hyperscale2 * moveVector.x, curTargetPos.y - hyperscale2 * moveVector.y, curTargetPos.z - hyperscale2 * moveVector.y);
        }
    }
}
