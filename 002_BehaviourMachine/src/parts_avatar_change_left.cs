/*
 * Shows the local player's Spine avatar on the left of the avatar change screen, using the male or
 * female skeleton, and plays an idle pose for the equipped weapon. Both skeletons are hidden on
 * enable, on the first update and on disable. The first update and OnUpdateAvatar wait until
 * PlayerCharacter.LocalPlayer.isMan has a value and then call SetMan or SetWoman. Those methods
 * hide the other gender's skeleton, make the shown one fully transparent and swap its atlas. When
 * the swap reports completion, they start the idle animation and fade the skeleton in.
 */
using UnityEngine;
using Spine;

public class parts_avatar_change_left : UIParts2
{
		public parts_equip_icon _PartsEquipIconFrom; // FromイコンはTransition使うため、インスペクタで直接指定する
		public parts_equip_icon _PartsEquipIconTo;
		public GameObject		_PartsEquipIconEmptyTo; // 装備解除発生した場合はこっちを表示する
		public parts_all_equip_status_plate _PartsAllEquipStatusPlate;
		public PlayerSkeletonAtlasChanger _SkeletonMan;
		public PlayerSkeletonAtlasChanger _SkeletonWoman;
		[ReadOnlyAttribute]public SkeletonAnimation _SkeletonAnimationM;
		[ReadOnlyAttribute]public SkeletonAnimation _SkeletonAnimationW;
		[ReadOnlyAttribute]public SlotColorController		_BoneAlphaControlM;
		[ReadOnlyAttribute]public SlotColorController		_BoneAlphaControlW;
		public Camera camera;

		public bool isTuFadeStop = false;
		public bool isSetTuWaitGuid = false;

		protected override void AwakeRun ()
		{
				base.AwakeRun ();
				// Icons assigned in the inspector are kept, and only missing ones are looked up by
				// part name.
				if( !_PartsEquipIconFrom )
						_PartsEquipIconFrom = GetParts<parts_equip_icon> ( "parts_equip_icon_from" );

				if( !_PartsEquipIconTo )
						_PartsEquipIconTo = GetParts<parts_equip_icon> ( "parts_equip_icon_to" );

				if( !_PartsAllEquipStatusPlate )
						_PartsAllEquipStatusPlate = GetParts<parts_all_equip_status_plate> ( "parts_all_equip_status_plate" );


				// The two atlas changers are never looked up, so they must be assigned before
				// Awake. The Spine animation and slot color components are read from those same
				// objects.
				_SkeletonAnimationM = _SkeletonMan.GetComponent<SkeletonAnimation>();
				_SkeletonAnimationW = _SkeletonWoman.GetComponent<SkeletonAnimation>();
				_BoneAlphaControlM = _SkeletonMan.GetComponent<SlotColorController>();
				_BoneAlphaControlW = _SkeletonWoman.GetComponent<SlotColorController>();
		}

		protected override void OnEnableRun ()
		{
				base.OnEnableRun ();
				_SkeletonMan.gameObject.SetActive( false );
				_SkeletonWoman.gameObject.SetActive( false );
		}


		protected override void OnUpdateFirstRun ()
		{
				base.OnUpdateFirstRun();

				_SkeletonMan.gameObject.SetActive( false );
				_SkeletonWoman.gameObject.SetActive( false );

				// isMan is nullable, and reading .Value before it is set would throw. The callback
				// therefore runs only after the gender is known.
				this.WaitThenCallbackRoutine( () => PlayerCharacter.LocalPlayer.isMan.HasValue, () =>
				           {
						if( PlayerCharacter.LocalPlayer.isMan.Value )
						{
								SetMan( PlayerCharacter.LocalPlayer._AvatarInfo );
						}
						else
						{
								SetWoman( PlayerCharacter.LocalPlayer._AvatarInfo );
						}
				});
		}

		public void SetActiveSkeleton( bool isActive )
		{
			// This reads isMan.Value without waiting, so call it only after the player's gender
			// has been set.
			if( PlayerCharacter.LocalPlayer.isMan.Value )
			{
					_SkeletonMan.gameObject.SetActive( isActive );
			}
			else
			{
					_SkeletonWoman.gameObject.SetActive( isActive );
			}
		}

		public void OnUpdateAvatar( AvatarInfo avatarInfo )
		{
				// A null avatar is ignored and the skeleton currently shown is left unchanged.
				if( avatarInfo == null )
						return;
			
				this.WaitThenCallbackRoutine( () => PlayerCharacter.LocalPlayer.isMan.HasValue, () => {
						if( PlayerCharacter.LocalPlayer.isMan.Value )
						{
								SetMan( avatarInfo );
						}
						else
						{
								SetWoman( avatarInfo );
						}
				});
		}

		protected override void OnDisableRun ()
		{
				base.OnDisableRun ();
				_SkeletonMan.gameObject.SetActive( false );
				_SkeletonWoman.gameObject.SetActive( false );
		}

		public void OnBackToTown()
		{
				// Both skeletons fade to transparent white over 0.3 seconds. Their objects stay
				// active.
				_BoneAlphaControlM.SetFadeAll( new Color(1, 1, 1, 0), 0.3f, null );
				_BoneAlphaControlW.SetFadeAll( new Color(1, 1, 1, 0), 0.3f, null );
		}

		public void SetMan( AvatarInfo aAvatarInfo )
		{
				// The slot color controller sits on the same object as the skeleton, so this hides
				// the female avatar before the male one is shown.
				_BoneAlphaControlW.gameObject.SetActive( false );
				_BoneAlphaControlM.gameObject.SetActive( true );

				// Alpha is set to 0 before the atlas swap so the change happens unseen. The fade
				// back to white over 0.5 seconds starts only in the swap's completion callback.
				_BoneAlphaControlM.SetAlphaAll( 0, null );
				_SkeletonMan.ChangeAtlas( aAvatarInfo, () => 
				{
						SetEquipChangeAni();
						_BoneAlphaControlM.SetFadeAll( Color.white, 0.5f, null );
				});
		}
		
		public void SetWoman( AvatarInfo aAvatarInfo )
		{
				_BoneAlphaControlM.gameObject.SetActive( false );
				_BoneAlphaControlW.gameObject.SetActive( true );
				_BoneAlphaControlW.SetAlphaAll( 0, null );
				_SkeletonWoman.ChangeAtlas( aAvatarInfo, () => 
				{
						SetEquipChangeAni();
						_BoneAlphaControlW.SetFadeAll( Color.white, 0.5f, null );
				});
		}

		/// <summary>
		/// Picks the idle animation for the equipped weapon. The error and common types leave the
		/// name null, and then no animation is set.
		/// </summary>
		public void SetEquipChangeAni()
		{
				string aniName = null;

				// The idle pose follows the weapon currently equipped in the main equipment slot,
				// not the avatar passed to SetMan or SetWoman.
				switch( UserDataManager.equipMain.Equip.GetEquipWeaponType() )
				{
						case EquipWeaponType.error:
						break;
						case EquipWeaponType.sword:
						aniName = "s_menu_idle";
						break;
						case EquipWeaponType.lance:
						aniName = "l_menu_idle";
						break;
						case EquipWeaponType.knuckle:
						aniName = "k_idle";
						break;
						case EquipWeaponType.hammer:
						aniName = "h_menu_idle";
						break;
						case EquipWeaponType.wand:
						aniName = "w_idle";
						break;
						case EquipWeaponType.common:
						break;
				}

				if( aniName == null )
						return;

				// This branch reads isMan.Value directly. The value is set when the method is
				// reached through the SetMan and SetWoman callbacks, because those run only after
				// the wait.
				if( PlayerCharacter.LocalPlayer.isMan.Value )
				{
						_SkeletonAnimationM.state.SetAnimation( 0, aniName, true );
				}
				else
				{
						_SkeletonAnimationW.state.SetAnimation( 0, aniName, true );
				}

		}
}
