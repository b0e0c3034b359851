/*
 * Queues animation requests as AnimationStack entries and drives either a Spine SkeletonAnimation
 * or a legacy Animation from them, checking Spine first. The entry at the end of stackAnimation
 * acts as the top of the stack and is the one played. Update waits for nowPlayStack to finish; for
 * Spine, finishing means OnSpineComplete has set skeletonAnimation_finished. A finished entry is
 * replayed if loopPlay is set, falls back to the entry beneath it when afterReset is set, restarts
 * from the character's StartMotion when initMotion is also set, and otherwise is removed. After
 * removal, the next Update plays whatever entry is now last.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-request playback options. afterReset only matters when loopPlay is false, and initMotion
/// only matters when afterReset is true.
/// </summary>
[System.Serializable]
public class AnimationStack {

	public bool loopPlay = false;
	public bool afterReset = false;
	public bool initMotion = false;

	public string animationName = "";

	public AnimationStack(string AnimationName, bool loopPlay, bool afterReset = false, bool initMotion = false){
		this.animationName = AnimationName;
		this.loopPlay = loopPlay;
		this.afterReset = afterReset;
		this.initMotion = initMotion;
	}
}

public class AnimationLooper : MonoBehaviour {

	public ScenarioCharacter character = null;
	public new Animation animation = null;
	public SkeletonAnimation skeletonAnimation = null;


	/// <summary>
	/// Refreshed from stackAnimation.Count at the start of every Update.
	/// </summary>
	public int count = 0;
	public AnimationStack nowPlayStack = null;
	public List<AnimationStack> stackAnimation = new List<AnimationStack>();

	public bool skeletonAnimation_finished = false;

	/// 再生命令.
	/// <summary> The <see cref="AnimationStack"/> into the queue
	/// </summary>
	public AnimationStack Play(string AnimationName, bool loopPlay = false, bool afterReset = false, bool initMotion = false){

		// The new entry is appended and started at once, becoming nowPlayStack. It is returned so
		// the caller can later hand the same instance to RemoveStack.
		AnimationStack animationStack = new AnimationStack(AnimationName, loopPlay, afterReset, initMotion);
		PlayStack(animationStack);
		return animationStack;
	}
	
	private void Update () {
		count = stackAnimation.Count;
		if(skeletonAnimation != null){
			if(nowPlayStack == null){
				if(stackAnimation.Count > 0){
					// With nothing playing, the last queued entry is resumed.
					AnimationStack animationStack = stackAnimation[stackAnimation.Count-1];
					PlayStack(animationStack);
				}
			} else {
				if(skeletonAnimation_finished == true){
					if(nowPlayStack.loopPlay == true){
						// A looping Spine entry has its name re-applied and the flag cleared, so
						// the next completion event is awaited.
						skeletonAnimation.AnimationName = nowPlayStack.animationName;
						skeletonAnimation_finished = false;
					} else {
						if(nowPlayStack.afterReset == true){
							if(nowPlayStack.initMotion == true){
								InitStack();
							}else{
								BackStack();
							}
						}else{
							RemoveStack(nowPlayStack);
							nowPlayStack = null;
						}	
					}
				}
			}
		}else if(animation != null){
			if(nowPlayStack == null){
				if(stackAnimation.Count > 0){
					AnimationStack animationStack = stackAnimation[stackAnimation.Count-1];
					PlayStack(animationStack);
				}
			} else {
				// The entry counts as finished when its clip is no longer playing, or when the
				// component's default clip name contains the entry name. The name check is a
				// substring match, so an entry named "Idle" matches a default clip named "Idle2".
				if(animation.IsPlaying(nowPlayStack.animationName) == false || 
					(animation.clip != null && animation.clip.name.Contains(nowPlayStack.animationName))
				  ){
					if(nowPlayStack.loopPlay == true){
						animation.Play(nowPlayStack.animationName);
					} else {
						if(nowPlayStack.afterReset == true){
							if(nowPlayStack.initMotion == true){
								InitStack();
							}else{
								BackStack();
							}
						}else{
							RemoveStack(nowPlayStack);
							nowPlayStack = null;
						}	
					}
				}
			}
		}
	}

	/// 再生.
	/// <summary> Play the <see cref="AnimationStack"/>
	/// </summary>
	public void PlayStack(AnimationStack animationStack){
		if(skeletonAnimation != null){
			// The Spine animation name is blanked first, but only when the queue holds zero or one
			// entry.
			if(stackAnimation.Count <= 1){
				skeletonAnimation.AnimationName = string.Empty;
			}

			// The Spine animation is changed only for a set, non-player character. Otherwise the
			// entry is only recorded below.
			if (character != null && !character.isPlayer) {
				skeletonAnimation.loop = animationStack.loopPlay;
				skeletonAnimation.AnimationName = animationStack.animationName;
				skeletonAnimation_finished = false;
			}
		}else if(animation != null){

			//キャラクター・カットイン
			if (character.character != null) {
				character.character.GetComponent<Animation> ().Play (animationStack.animationName);
				// Non-looping entries get WrapMode.Default, which defers to the clip's own wrap
				// setting.
				if (!animationStack.loopPlay) {
					character.character.GetComponent<Animation> () [animationStack.animationName].wrapMode = WrapMode.Default;
				}
			}else{
				// シナリオ背景・オブジェクト
				animation.Play(animationStack.animationName);
			}


		}

		// IndexOf compares by reference, so replaying an entry that is already queued (as
		// BackStack does) does not add it twice.
		if(stackAnimation.IndexOf(animationStack) == -1){
			stackAnimation.Add(animationStack);
		}

		nowPlayStack = animationStack;
	}


	/// spineアニメーション終了
	/// <summary> Spine.DelegateTrackEvent
	/// </summary>
	public void OnSpineComplete(Spine.AnimationState state, int trackIndex, int loopCount){
		// Only raises the flag; the entry is handled in the next Update.
		skeletonAnimation_finished = true;
	}

	/// アニメーション除外
	/// <summary> The <see cref="AnimationStack"/> out the queue
	/// </summary>
	public void RemoveStack(AnimationStack animationStack){
		stackAnimation.Remove(animationStack);
	}

	/// アニメーション再開
	/// <summary> init
	/// </summary>
	public void InitStack(){
		// Drops every queued entry, then queues and plays a looping entry for the character's
		// StartMotion.
		stackAnimation.Clear();

		AnimationStack animationStack = new AnimationStack(character.StartMotion, true, false, false);
		PlayStack(animationStack);
	}

	/// アニメーション再開
	/// <summary> The <see cref="AnimationStack"/> top
	/// </summary>
	public void BackStack(){
		// The finished entry is removed and the one beneath it is played. If it is the only entry,
		// it is replayed instead, so the queue never empties here.
		if(stackAnimation.Count > 1){
			RemoveStack(nowPlayStack);
			AnimationStack animationStack = stackAnimation[stackAnimation.Count-1];
			PlayStack(animationStack);
		}else{
			PlayStack(nowPlayStack);
		}
	}
}
