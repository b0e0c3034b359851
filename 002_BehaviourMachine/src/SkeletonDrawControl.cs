/*
 * Lets each Spine skeleton slot be shown or hidden from a list of flags. Start adds one
 * SkeletonDraw entry per slot, named from the slot, and every LateUpdate sets each slot's alpha to
 * 1 or 0 from its _Draw flag.
 */
using UnityEngine;
using System.Collections.Generic;

using Spine;

[System.Serializable]
public class SkeletonDraw {
	public string _Name;
	public bool _Draw;
}

public class SkeletonDrawControl : MonoBehaviour {
	
	private SkeletonRenderer _SkeletonRenderer;
	
	public List<SkeletonDraw> _SkeletonDrawList = new List<SkeletonDraw>();
	
	void Awake () {
		_SkeletonRenderer = GetComponent<SkeletonRenderer>();
	}
	
	void Start () {
		for ( int i = 0 ; i < _SkeletonRenderer.skeleton.slots.Count ; i++ ) {
			SkeletonDraw s = new SkeletonDraw();
			s._Name = _SkeletonRenderer.skeleton.slots.Items[ i ].ToString();
			s._Draw = true;
			
			_SkeletonDrawList.Add( s );
		}
	}
	
	void LateUpdate () {
		for ( int i = 0 ; i < _SkeletonRenderer.skeleton.slots.Count ; i++ ) {
			// Indexes the list by slot position, so it relies on Start having added exactly one
			// entry per slot, in the same order.
			if ( _SkeletonDrawList[ i ]._Draw ) {
				_SkeletonRenderer.skeleton.slots.Items[ i ].A = 1f;
			} else {
				_SkeletonRenderer.skeleton.slots.Items[ i ].A = 0f;
			}
		}
	}
}
