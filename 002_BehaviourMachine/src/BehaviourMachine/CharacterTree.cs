/*
 * An empty BehaviourTree subclass with a parameterless constructor.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine
{
	public class CharacterTree : BehaviourTree
	{
		public CharacterTree()
		{
		}
	}
}
