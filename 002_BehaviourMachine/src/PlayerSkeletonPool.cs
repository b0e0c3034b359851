/*
 * Keeps a pool of male and female skeleton objects made from two prefabs. Each object sits in an
 * inactive or active list for its sex, and idle objects are parented under _TraMan or _TraWoman.
 * AwakeRun fills the inactive lists. GetSkeleton hands an object out under a caller's parent, and
 * DisposeSkeleton hides it and puts it back. Both move an object from one list to the other, so it
 * stays in one list at a time. SetShowSkeletons uses the static mode to decide which handed-out
 * skeletons are visible.
 */
using UnityEngine;
using Spine;
using System.Collections.Generic;

public class PlayerSkeletonPool : SingletonExecInEditNoLateUpdate<PlayerSkeletonPool>
{
	public GameObject MalePlayerPrefab;
	public GameObject FemalePlayerPrefab;
	
	public Transform _TraMan;
	public List<GameObject> _GoSkeletonInactiveManList = new List<GameObject>();
	public List<GameObject> _GoSkeletonInactiveWomanList = new List<GameObject>();
	
	public List<GameObject> _GoSkeletonActiveManList = new List<GameObject>();
	public List<GameObject> _GoSkeletonActiveWomanList = new List<GameObject>();
	
	public Transform _TraWoman;
	/// <summary>
	/// The 32 is never read: AwakeRun sets this to 16 before the loop uses it.
	/// </summary>
	private int _Cnt = 32;

	/// <summary>
	/// show_all shows every handed-out skeleton, self_only shows only the local player's, and
	/// hide_all shows none.
	/// </summary>
	public enum ShowSkeletonMode { show_all = 0, self_only, hide_all }
	static public ShowSkeletonMode showSkeletonMode = ShowSkeletonMode.show_all;

	protected override void AwakeEdit(){
		transform.position = Vector3.zero;
		name = "PlayerSkeletonPool";
	}//aw
	
    private void AddSkeleton(bool aMan) {
    	GameObject go = (GameObject)GameObject.Instantiate( aMan ? MalePlayerPrefab : FemalePlayerPrefab );
    	// Instantiate appends "(Clone)" to the name, so it is removed to keep the prefab's name.
    	go.name = go.name.Replace( "(Clone)" , string.Empty );
    	// Marked to survive scene loads while still a root object, before being parented under the
    	// pool.
    	DontDestroyOnLoad( go );
    	
    	if ( aMan ) {
    		go.transform.parent = _TraMan;
    		_GoSkeletonInactiveManList.Add( go );
    	} else {
    		go.transform.parent = _TraWoman;
    		_GoSkeletonInactiveWomanList.Add( go );
    	}
    }
    
    protected override void AwakeRun () {
    	base.AwakeRun ();
    	// With 16, i from 0 to 7 makes male skeletons and i from 8 to 15 makes female ones, giving
    	// 8 of each.
    	_Cnt = 16;
    	
    	for ( int i = 0 ; i < _Cnt ; i++ ) {
    		if ( i < ( _Cnt / 2 ) ) {
    			AddSkeleton( true );
    		} else {
    			AddSkeleton( false ); 
    		}
    	}
    	
    	// All objects are deactivated only after every one is created, so the pool starts hidden.
    	for ( int i = 0 ; i < _GoSkeletonInactiveManList.Count ; i++ ) {
    		_GoSkeletonInactiveManList[ i ].SetActive( false );
    	}
    	
    	for ( int i = 0 ; i < _GoSkeletonInactiveWomanList.Count ; i++ ) {
    		_GoSkeletonInactiveWomanList[ i ].SetActive( false );
    	}
    }
    
    public void SetupTestScene() {
    	for ( int i = 0 ; i < _GoSkeletonInactiveManList.Count ; i++ ) {
			_GoSkeletonInactiveManList[ i ].SetActive( true );
			// Spreads them along x in steps of 8/count starting at -4. With 8 men, x runs -4, -3 …
			// 3 at y 0, and women use a lower row at y -2.5. The objects stay in the inactive
			// lists.
			_GoSkeletonInactiveManList[ i ].transform.localPosition = new Vector3( -4.0f + ( 8.0f / _GoSkeletonInactiveManList.Count ) * i , 0 , 5 );
			
			_GoSkeletonInactiveManList[ i ].GetComponent<PlayerSkeletonAtlasChanger>().update = true;
		}
		
    	for ( int i = 0 ; i < _GoSkeletonInactiveWomanList.Count ; i++ ) {
			_GoSkeletonInactiveWomanList[ i ].SetActive( true );
			_GoSkeletonInactiveWomanList[ i ].transform.localPosition = new Vector3( -4.0f + ( 8.0f / _GoSkeletonInactiveWomanList.Count ) * i , -2.5f , 5 );
			
			_GoSkeletonInactiveWomanList[ i ].GetComponent<PlayerSkeletonAtlasChanger>().update = true;
		}
	}//setupTest
	
	protected override void UpdateRun () {
	}
	
	/// <summary>
	/// Looks only in the inactive list for the given sex. It returns the first object whose
	/// PlayerCharacter component is that exact instance, compared by reference rather than Unity's
	/// == operator, or null when none matches.
	/// </summary>
	public GameObject FindPreviousUsedSkeleton ( PlayerCharacter aPlayerCharacter , bool aMan ) {
		List<GameObject> lList;
		 
		if ( aMan ) {
			lList = _GoSkeletonInactiveManList;
		} else {
			lList = _GoSkeletonInactiveWomanList;
		}
		
		for ( int i = 0 ; i < lList.Count ; i++ ) {
			if ( object.ReferenceEquals( lList[ i ].GetComponent<PlayerCharacter>() , aPlayerCharacter ) ) {
				return lList[ i ];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// If no matching inactive object is found, takes the first inactive one of that sex, and
	/// returns null when that list is null or empty. The result is parented under aGoParent with
	/// zero local position and rotation and unit scale, activated, then moved from the inactive
	/// list to the active one.
	/// </summary>
	public GameObject GetSkeleton ( GameObject aGoParent , PlayerCharacter aPlayerCharacter , bool aMan ) {
		GameObject lGoRet = FindPreviousUsedSkeleton( aPlayerCharacter , aMan );
		
		if ( lGoRet == null ) {
			if ( aMan ) {
				if ( _GoSkeletonInactiveManList == null ) { return null; }
				if ( _GoSkeletonInactiveManList.Count == 0 ) { return null; }
				lGoRet = _GoSkeletonInactiveManList[ 0 ];
			} else {
				if ( _GoSkeletonInactiveWomanList == null ) { return null; }
				if ( _GoSkeletonInactiveWomanList.Count == 0 ) { return null; }
				lGoRet = _GoSkeletonInactiveWomanList[ 0 ];
			}
		}
		
		lGoRet.transform.parent = aGoParent.transform;
		lGoRet.transform.localPosition = Vector3.zero;
		lGoRet.transform.localEulerAngles = Vector3.zero;
		lGoRet.transform.localScale = Vector3.one;
		lGoRet.SetActive( true );
		
		if ( aMan ) {
			_GoSkeletonInactiveManList.Remove( lGoRet );
			_GoSkeletonActiveManList.Add( lGoRet );
		} else {
			_GoSkeletonInactiveWomanList.Remove( lGoRet );
			_GoSkeletonActiveWomanList.Add( lGoRet );
		}
		
		return lGoRet;
	}//getskeleton
	
	/// <summary>
	/// Static entry point; the call is ignored when the singleton instance is null.
	/// </summary>
	static public void DisposeSkeleton( GameObject goSkeleton ) {
		if ( instance != null ) {
			instance.DisposeSkeletonImpl(goSkeleton);
		}
	}

	/// <summary>
	/// Hides the object and turns off its SkeletonRenderer, then returns it to the pool of
	/// whichever active list holds it. An object in neither active list is still hidden and has its
	/// transform reset, but keeps its parent and joins no list.
	/// </summary>
	private void DisposeSkeletonImpl ( GameObject goSkeleton ) {
		goSkeleton.SetActive( false );
		
		SkeletonRenderer lSR = goSkeleton.GetComponent<SkeletonRenderer>();
		// Unity's object-to-bool test is false when the component is missing.
		if ( lSR ) {
			lSR.enabled = false;
		}
		
		if ( _GoSkeletonActiveManList.Contains( goSkeleton ) ) {
			goSkeleton.transform.parent = _TraMan;
			_GoSkeletonInactiveManList.Add( goSkeleton );
			_GoSkeletonActiveManList.Remove( goSkeleton );
		}
		
		if ( _GoSkeletonActiveWomanList.Contains( goSkeleton ) ) {
			goSkeleton.transform.parent = _TraWoman;
			_GoSkeletonInactiveWomanList.Add( goSkeleton );
			_GoSkeletonActiveWomanList.Remove( goSkeleton );
		}
		
		goSkeleton.transform.localPosition = Vector3.zero;
		goSkeleton.transform.localEulerAngles = Vector3.zero;
		goSkeleton.transform.localScale = Vector3.one;
	}

	static bool isLocalSkeleton( GameObject skeleton ){
		// True only when a local player exists and its _skeleton is this object's transform.
		return PlayerCharacter.LocalPlayer && PlayerCharacter.LocalPlayer._skeleton == skeleton.transform;
	}

	public void SetShowSkeletons( ShowSkeletonMode mode ){
		for( int type=0 ; type<2 ; ++type ){
			List<GameObject> skeletonList = (type==0) ? _GoSkeletonActiveManList : _GoSkeletonActiveWomanList;

			foreach( GameObject skeleton in skeletonList ){
				if( skeleton == null )
					continue;

				// && binds tighter than ||, so show_all activates every entry and self_only keeps
				// only the local player's skeleton. Objects in the inactive lists are not touched.
				skeleton.SetActive( mode == ShowSkeletonMode.show_all || mode == ShowSkeletonMode.self_only && isLocalSkeleton( skeleton ) );
			}
		}
	}
}
