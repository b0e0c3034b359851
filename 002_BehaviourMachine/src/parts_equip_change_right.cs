/*
 * Drives the player avatar preview on the right side of an equip-change screen. On first update
 * both skeletons are hidden; once the local player's gender is known, the matching skeleton gets
 * the avatar's atlas and then fades in with a weapon-based idle animation. The preview camera
 * turns on after the move-in transition delay and turns off on move-out or disable. OnBackToTown
 * fades both skeletons out.
 */
using UnityEngine;

using Spine;


public class parts_equip_change_right : UIParts2
{
	#region var
	public parts_equip_icon _PartsEquipIconMain;
	public parts_equip_icon _PartsEquipIconSub;
	public parts_equip_icon _PartsEquipIconHead;
	public parts_equip_icon _PartsEquipIconBody;
	
	public PlayerSkeletonAtlasChanger _SkeletonMan;
    public PlayerSkeletonAtlasChanger _SkeletonWoman;
	
    [ReadOnly] public SkeletonAnimation _SkeletonAnimationM;
    [ReadOnly] public SkeletonAnimation _SkeletonAnimationW;
    [ReadOnly] public SlotColorController _BoneAlphaControlM;
    [ReadOnly] public SlotColorController _BoneAlphaControlW;
	
    /// <summary>
    /// Switched on only in the delayed move-in callback and off in OnDisableRun and
    /// TransitionMoveOut.
    /// </summary>
    public Camera camera = null;
	
	/// <summary>
	/// When true during a tutorial, the move-in callback leaves the camera off.
	/// </summary>
	public bool isTuFadeStop = false;
	/// <summary>
	/// Set to true when the camera ends up enabled during a tutorial; nothing in this class resets
	/// it.
	/// </summary>
	public bool isSetTuWaitGuid = false;
	#endregion
	#region MonoBehaviour	
	protected override void AwakeRun()
	{
		base.AwakeRun();
		
		if( _PartsEquipIconMain == null )
			_PartsEquipIconMain = GetParts<parts_equip_icon>( "parts_equip_icon_main" );
		if( _PartsEquipIconSub == null )
			_PartsEquipIconSub = GetParts<parts_equip_icon>( "parts_equip_icon_sub" );
		if( _PartsEquipIconHead == null )
			_PartsEquipIconHead = GetParts<parts_equip_icon>( "parts_equip_icon_head" );
		if( _PartsEquipIconBody == null )
			_PartsEquipIconBody = GetParts<parts_equip_icon>( "parts_equip_icon_body" );
    	
		
		// _SkeletonMan and _SkeletonWoman have no name lookup, so they must be assigned before
		// awake or these calls fail.
		_SkeletonAnimationM = _SkeletonMan.GetComponent<SkeletonAnimation>();
        _SkeletonAnimationW = _SkeletonWoman.GetComponent<SkeletonAnimation>();
        
        _BoneAlphaControlM = _SkeletonMan.GetComponent<SlotColorController>();
        _BoneAlphaControlW = _SkeletonWoman.GetComponent<SlotColorController>();
    }
	protected override void OnEnableRun() 
	{
		base.OnEnableRun();
	
		// Both previews are hidden so nothing shows until SetMan or SetWoman activates one.
		_SkeletonMan.gameObject.SetActive( false );
        _SkeletonWoman.gameObject.SetActive( false );
    }
    protected override void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun();

		_SkeletonMan.gameObject.SetActive( false );
        _SkeletonWoman.gameObject.SetActive( false );
        
		// Gender may not be known yet, so the choice waits on isMan having a value.
		this.WaitThenCallbackRoutine( () => PlayerCharacter.LocalPlayer.isMan.HasValue, () =>
		{
			if( PlayerCharacter.LocalPlayer.isMan.Value )
		        SetMan( PlayerCharacter.LocalPlayer._AvatarInfo );
	        else
	        	SetWoman( PlayerCharacter.LocalPlayer._AvatarInfo );
		});
	}
	protected override void OnDisableRun() 
	{
		base.OnDisableRun();
		
		camera.enabled = false;
		
		_SkeletonMan.gameObject.SetActive( false );
        _SkeletonWoman.gameObject.SetActive( false );
	}
	#endregion

	
	
	#region CallBack
	public void OnBackToTown()
	{
		SingletonPhotonMonoBehaviour<TownScene>.instance.CallOnInitChangeDress( true );
		
		// Both are faded because either one may be the active preview.
		_BoneAlphaControlM.SetFadeAll( new Color( 1, 1, 1, 0 ), 0.3f );
        _BoneAlphaControlW.SetFadeAll( new Color( 1, 1, 1, 0 ), 0.3f );
	}
	#endregion

		 
	public void SetMan( AvatarInfo aAvatarInfo )
    {
        // Alpha is zeroed before the atlas change, so the model stays invisible until the callback
        // fades it to opaque white.
        _BoneAlphaControlW.gameObject.SetActive( false );
        _BoneAlphaControlM.gameObject.SetActive( true );
        _BoneAlphaControlM.SetAlphaAll( 0 );
        
        _SkeletonMan.ChangeAtlas( aAvatarInfo, ()=>
        {
        	SetEquipChangeAni();
        	
			_BoneAlphaControlM.SetFadeAll( Color.white, 0.5f );
		});
    }
    
    public void SetWoman( AvatarInfo aAvatarInfo )
    {
        _BoneAlphaControlM.gameObject.SetActive( false );
        _BoneAlphaControlW.gameObject.SetActive( true );
        _BoneAlphaControlW.SetAlphaAll( 0 );
        
        _SkeletonWoman.ChangeAtlas( aAvatarInfo, ()=>
        {
			SetEquipChangeAni();
        	
			_BoneAlphaControlW.SetFadeAll( Color.white, 0.5f );
		});
    }
    
    public void SetEquipChangeAni()
    {
    	// Unlisted weapon types leave this null and the method returns without changing the
    	// animation; a wand, for example, plays "w_idle" looping on track 0.
    	string l_AniName = null;
    	switch( UserDataManager.equipMain.Equip.GetEquipWeaponType() )
    	{
    		case EquipWeaponType.sword:	l_AniName = "s_menu_idle"; break;
    		case EquipWeaponType.lance:	l_AniName = "l_menu_idle"; break;
    		case EquipWeaponType.knuckle:	l_AniName = "k_idle"; break;
    		case EquipWeaponType.hammer:	l_AniName = "h_menu_idle"; break;
    		case EquipWeaponType.wand:		l_AniName = "w_idle"; break;
    	}
    	
    	if( l_AniName == null )
    		return;
    	
    	// Requires isMan to have a value, which holds when reached through OnUpdateFirstRun.
    	if( PlayerCharacter.LocalPlayer.isMan.Value )
	    	_SkeletonAnimationM.state.SetAnimation( 0, l_AniName, true );
		else
	        _SkeletonAnimationW.state.SetAnimation( 0, l_AniName, true );
    }
    
    
    
    public override void TransitionMoveIn( bool aDontTransit = false )
	{
		base.TransitionMoveIn( aDontTransit );
		
		// Runs after gMoveTime; the camera is enabled unless a tutorial is running with
		// isTuFadeStop set. In that case isSetTuWaitGuid is only set if the camera was already
		// enabled.
		LeanTween.delayedCall( gameObject, gMoveTime, new System.Action( () => { 
			if(!isTuFadeStop || !TutorialManager.IsTutorial())
				camera.enabled = true;
			
			if(TutorialManager.IsTutorial() && camera.enabled)
				isSetTuWaitGuid = true;
		} ) );
	}
	public override void TransitionMoveOut( bool aDontTransit = false )
	{
		base.TransitionMoveOut( aDontTransit );
		
		// Unlike move-in, the camera is switched off at once, with no delay.
		camera.enabled = false;
	}
}
