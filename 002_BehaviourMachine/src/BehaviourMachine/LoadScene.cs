/*
 * Update only checks that a level name is set. It returns Error when levelName is none and Success
 * otherwise, and this class starts no scene load itself.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BehaviourMachine
{
    /// <summary>
    /// Loads the level by its name or index
    /// </summary>
    [NodeInfo(category = "Action/Application/",
      icon = "SceneAsset",
      description = "Loads the level by its name or index",
      url = "http://docs.unity3d.com/Documentation/ScriptReference/Application.LoadLevel.html")]
    public class LoadScene : ActionNode
    {
        /// <summary>
        /// A none value is what makes Update fail, even though the field is marked as not required.
        /// </summary>
        [VariableInfo(requiredField = false,
          nullLabel = "Use Index instead",
          tooltip = "The name of the level to load")]
        public StringVar levelName;
        public BoolVar loading;

        //constructor
        public LoadScene() : base() { }

        override public void Reset()
        {
            // Reset swaps in fresh concrete variables, so any values set earlier are dropped.
            this.levelName = new ConcreteStringVar();
            loading = new ConcreteBoolVar();
        }

        //update and return Status
        public override Status Update()
        {
            //validate
            if (levelName.isNone)
            {
                return Status.Error;
            }
            
            return Status.Success;
            
        }
    }
}
