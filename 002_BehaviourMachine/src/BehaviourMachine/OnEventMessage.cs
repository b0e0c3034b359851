/*
 * Runs this function node's subtree whenever the tree's character raises its EventMessage with
 * matching text. OnEnableTree finds and caches the CharacterComponent on the tree's object and
 * subscribes onEventMessage to the PlayerCharacter or EnemyCharacter event. OnDisableTree removes
 * the same handler, so no calls arrive after the tree is disabled.
 */
using UnityEngine;

namespace BehaviourMachine
{
    [NodeInfo(category = "Extends/Function/", icon = "Function", description = "OnEnable is called when the tree becomes enabled and active", url = "http://docs.unity3d.com/Documentation/ScriptReference/MonoBehaviour.OnEnable.html")]
    public class OnEventMessage : FunctionNode
    {
        /// <summary>
        /// Looked up once and reused by both subscription methods; a character that is neither
        /// player nor enemy is never subscribed.
        /// </summary>
        CharacterComponent character;
        [VariableInfo(requiredField = false, nullLabel = "Don't Store")]
        public StringVar store;
        public StringVar eventName;

        public override void Reset()
        {
            base.Reset();
            store = new ConcreteStringVar();
            eventName = new ConcreteStringVar();
        }
        public void OnEnableTree()
        {
            if (character == null)
            {
                character = tree.GetComponent<CharacterComponent>();
            }
            if (character != null)
            {
                // The as-cast is tested through Unity's object-to-bool conversion, which is false
                // when the cast fails.
                if (character as PlayerCharacter)
                {
                    (character as PlayerCharacter).EventMessage += onEventMessage;
                }
                else if (character as EnemyCharacter)
                {
                    (character as EnemyCharacter).EventMessage += onEventMessage;
                }
            }
        }

        public void OnDisableTree()
        {
            if (character != null)
            {
                if (character as PlayerCharacter)
                {
                    (character as PlayerCharacter).EventMessage -= onEventMessage;
                }
                else if (character as EnemyCharacter)
                {
                    (character as EnemyCharacter).EventMessage -= onEventMessage;
                }
            }
        }
        public void onEventMessage(string message)
        {
            // With no event name set every message passes; the message is stored before OnTick so
            // the subtree can read it.
            if (eventName.isNone || eventName.Value == message)
            {
                if (!store.isNone)
                {
                    store.Value = message;
                }
                OnTick();
            }
        }
    }
}
