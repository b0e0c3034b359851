/*
 * Moves the character's transform toward targetPosition at speed×owner.deltaTime on each Update,
 * using Vector3.MoveTowards. Axes marked as ignored keep their current value. The facing is set
 * from the horizontal step, and arrivalEvent is sent to the root once the x coordinate is reached.
 * Update returns Error when speed is 0 or no transform has been captured. Reset fills the defaults
 * only when character exists.
 */
using System;
using UnityEngine;

namespace BehaviourMachine
{
	/// <summary>
    /// Moves the "Object To Move" towards "Target Position"
    /// </summary>
    [NodeInfo(category = "Extends/Action/", 
              icon = "Transform", 
              description = "Moves the \"Object To Move\" towards \"Target Position\"")]
    public class MoveCharacter : CharacterAction
    {
        #region Fields
		[VariableInfo( requiredField = false, 
		               nullLabel = "Use Self", 
		               tooltip = "The object that will be moved")]
		public GameObject objectToMove; 
		
        [VariableInfo(requiredField = true, 
          tooltip = "The \"Object To Move\" will move towards this game object")]
        public Vector3 targetPosition;

        [VariableInfo(tooltip = "The speed to move the \"Object To Move\"")]
        public float speed;
		
		[VariableInfo(requiredField = false, 
		              nullLabel = "Don't Ignore",
		              tooltip = "If set to True ignores the x axis")]
		public bool ignoreXAxis;
		
		[VariableInfo(requiredField = false, 
		              nullLabel = "Don't Ignore",
		              tooltip = "If set to True ignores the y axis")]
		public bool ignoreYAxis;
		
		[VariableInfo(requiredField = false, 
		              nullLabel = "Don't Ignore", 
		              tooltip = "If set to True ignores the z axis")]
		public bool ignoreZAxis;

        [VariableInfo(requiredField = false, 
          nullLabel = "Don't Send",
		  tooltip = "Optionally event to send when the arrival")]
        public FsmEvent arrivalEvent;
		
		/// <summary>
		/// Captured in Reset from character.transform. objectToMove is assigned there too, but the
		/// movement uses this transform.
		/// </summary>
		[NonSerialized]
		private Transform m_TransformToMove;
		
		[NonSerialized]
		private Vector3 m_Position = Vector3.zero;
        #endregion


        //constructor
        public MoveCharacter() : base() { }

        //ノードの初期化
        public override void Awake()
        {
			base.Awake();		

	        Reset();
        }

        //デフォルト値にセット
        public override void Reset()
        {
            base.Reset();

			if(character == null)
				return;

			m_TransformToMove = character.transform;	      
			objectToMove = character.gameObject;
			targetPosition = Vector3.zero;
            speed = 0;
            ignoreXAxis = false;
            ignoreYAxis = false;
            ignoreZAxis = false;

            arrivalEvent = new FsmEvent();
        }

        //update and return Status
        public override Status Update()
        {
			// The target is copied on every frame, so edits to targetPosition take effect right
			// away.
			m_Position = targetPosition;

            if ( speed == 0 || m_TransformToMove == null )
            {
                return Status.Error;  
            }
		
			Vector3 destination = m_Position;
			// For example, at (1,2,0) with target (5,7,0) and ignoreYAxis set, the destination
			// becomes (5,2,0).
			if (ignoreXAxis)
			{
				destination.x = m_TransformToMove.position.x;
			}
			
			if (ignoreYAxis)
			{
				destination.y = m_TransformToMove.position.y;
			}
			
			if (ignoreZAxis)
			{
				destination.z = m_TransformToMove.position.z;
			}
			
			// MoveTowards never overshoots. With speed 4 and deltaTime 0.5 the step is 2 units,
			// and if only 1 unit remains the result is exactly the destination.
			Vector3 nextPosition = Vector3.MoveTowards(m_TransformToMove.position, destination, speed * owner.deltaTime);

			// A step with no change in x, for example when x is ignored or already reached, falls
			// into the else branch and sets the facing to -1.
			if (m_TransformToMove.position.x < nextPosition.x)
			{
				if (character as PlayerCharacter)
				{
					(character as PlayerCharacter)._direction = 1;
				}
				else if (character as EnemyCharacter)
				{
					(character as EnemyCharacter)._direction = 1;
				}
			}
			else
			{
				if (character as PlayerCharacter)
				{
					(character as PlayerCharacter)._direction = -1;
				}
				else if (character as EnemyCharacter)
				{
					(character as EnemyCharacter)._direction = -1;
				}
			}
			
			m_TransformToMove.position = nextPosition;

			// Only x is compared, and against targetPosition.x rather than the destination, so y
			// and z may still be moving. An event id of 0 means nothing is sent.
			if (arrivalEvent.id != 0 && m_Position.x == nextPosition.x)
            {
                owner.root.SendEvent(arrivalEvent.id);
            }
			
			return Status.Success;  	
        }

    }
}
