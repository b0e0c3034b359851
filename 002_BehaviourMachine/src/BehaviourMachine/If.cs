/*
 * Ticks the first child when value is true, otherwise the second child if there is one, and
 * otherwise returns Running.
 */
using BehaviourMachine;

namespace BehaviourMachine {

[NodeInfo(
	category = "Extends/Condition/",
	icon = "Math",
	description = "T"
	)]
public class If : CompositeNode
{

	[VariableInfo(canBeConstant = false, tooltip = "The index of the child to tick")]
	public BoolVar value;

	public override void Reset()
	{
		base.Reset ();
		value = new ConcreteBoolVar();
	}
	
	public override Status Update()
	{
		if (value.Value == true) {
			// A true value needs at least one child, since index 0 is read without a length check.
			return children [0].Update ();
		}
		else if(children.Length > 1){
			return children [1].Update ();
		}
		return Status.Running;
	}
}

}
