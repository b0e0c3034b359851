/*
 * Plays defAnimName, or the same name with a "ready_" prefix when the enemy's events report attack
 * style.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine {
[NodeInfo(
	category = "Extends/Animation/",
	icon = "Animation",
	description = "Play an animation in the Target. The animation will be played abruptly without any blending. Returns Failure if animation can't be played",
	url = "http://docs.unity3d.com/Documentation/ScriptReference/Animation.Play.html"
	)]
public class HeishiPlayAnimationClip : PlayAnimationClip
{
	public string defAnimName;
	private bool curAtk;
	
	/// <summary>
	/// Initialize animation.
	/// </summary>
	public override void OnEnable()
	{
		base.OnEnable();
		SetAnimationName();
	}
	/// <summary>
	/// The action behaviour.
	/// </summary>
	public override Status Update()
	{
		return base.Update();
	}
	
	private void SetAnimationName(){
		HeishiEvents events = enemy._MonsterEvents as HeishiEvents;
		curAtk = events.isAtkStyle;
		// The name is chosen once per enable, so a style change mid-play keeps the old clip; for
		// example "walk" becomes "ready_walk".
		if(curAtk)
			animationName = "ready_" + defAnimName;
		else
			animationName = defAnimName;
	}
}

}
