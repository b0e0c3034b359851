/*
 * Plays the named clips on the player's Animation one after another, each with its own speed and
 * loop count, then disables itself, which starts any chained action. In edit mode, UpdateEdit
 * keeps the loop and speed lists matched to the clip array, and new entries default to 1 loop at
 * speed 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonoActionPlayAnimationClipList : MonoAction {
	public string[] _ClipNameArr;
	public List<int> _LoopCntList = new List<int>();
	public List<float> _SpeedList = new List<float>();

	enum Seq{
		ani_start = 0,
		ani_playing,
	}

	int _CurAni;
	Seq _Seq;

	protected override void OnEnableRun(){
		_CurAni = 0;
		_Seq = Seq.ani_start;

		if( _PlayerCharacter == null ){
			// Falls back to the playerCharacter of a Skill component on this same object.
			_PlayerCharacter = GetComponent<Skill>().playerCharacter;
		}
	}

	protected override void UpdateEdit(){
		// Each pass adds one entry or trims the surplus, so with 3 clips and 1 entry the loop ends
		// after two adds.
		while(true){
			if( _LoopCntList.Count < _ClipNameArr.Length ){
				_LoopCntList.Add( 1 );
				_SpeedList.Add( 1.0f );
			}
			if( _LoopCntList.Count > _ClipNameArr.Length ){
				_LoopCntList.RemoveRange( _ClipNameArr.Length, _LoopCntList.Count - _ClipNameArr.Length );
				if( _SpeedList.Count > _ClipNameArr.Length ){
					_SpeedList.RemoveRange( _ClipNameArr.Length, _SpeedList.Count - _ClipNameArr.Length );
				}
			}
			if( _LoopCntList.Count == _ClipNameArr.Length ){
				break;
			}
		}
	}

	protected override void UpdateRun(){
		var anim = _PlayerCharacter.GetComponent<Animation>();

		switch( _Seq ){
			case Seq.ani_start:
				anim.Stop();
				anim.Play( _ClipNameArr[_CurAni] );
				anim[_ClipNameArr[_CurAni]].speed = _SpeedList[_CurAni];
				// A count above 1 loops the clip and ends it when normalizedTime reaches the
				// count, so 3 ends after the third pass; 1 or less plays once.
				if( _LoopCntList[_CurAni] > 1 ){
					anim.wrapMode = WrapMode.Loop;
				}else{
					anim.wrapMode = WrapMode.Once;
				}
				_Seq = Seq.ani_playing;
				break;

			case Seq.ani_playing:
				bool isEnd = false;
				if( anim.wrapMode == WrapMode.Loop ){
					if( anim[_ClipNameArr[_CurAni]].normalizedTime >= _LoopCntList[_CurAni] ){
						isEnd = true;	
					}
				}else {
					// A play-once clip counts as finished when the animation has stopped and the
					// clip's normalized time is back at 0.
					if( anim.isPlaying == false 
					&& anim[_ClipNameArr[_CurAni]].normalizedTime == 0 ){
						isEnd = true;	
					}
				}

				if( isEnd ){
					_Seq = Seq.ani_start;
					_CurAni++;
					// After the last clip the action disables itself; OnEnableRun resets the index
					// and step, so enabling it again starts from the first clip.
					if( _CurAni == _ClipNameArr.Length ){
						enabled = false;
					}
				}
				break;
		}
	}
}
