/*
 * A ScriptableObject asset that holds an inspector-editable array of animation clips.
 */
using UnityEngine;

public class AnimationClipListAsset : ScriptableObject
{
	public	AnimationClip[]	clips;
	
}
