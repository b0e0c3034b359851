/*
 * Holds the main, sub, head and body equipment icons for the right side of the avatar change
 * screen. Awake keeps icons already assigned in the inspector and looks up any missing one by its
 * child part name. Like the left panel, the first update waits until the local player's gender is
 * known and then calls SetMan or SetWoman with the player's current AvatarInfo. SetEquipChangeAni
 * maps the equipped weapon type to the same idle animation names that the left panel uses.
 */
using UnityEngine;
using Spine;

public class parts_avatar_change_right : UIParts2
{
		public parts_equip_icon _PartsEquipIconMain;
		public parts_equip_icon _PartsEquipIconSub;
		public parts_equip_icon _PartsEquipIconHead;
		public parts_equip_icon _PartsEquipIconBody;


		public bool isTuFadeStop = false;
		public bool isSetTuWaitGuid = false;

		protected override void AwakeRun ()
		{
				base.AwakeRun ();
				// Each slot is checked on its own, so a partly filled inspector setup still works.
				// For example, with only the main icon set, the other three are found by name.
				if( !_PartsEquipIconMain )
						_PartsEquipIconMain = GetParts<parts_equip_icon> ( "parts_equip_icon_main" );

				if( !_PartsEquipIconSub )
						_PartsEquipIconSub = GetParts<parts_equip_icon> ( "parts_equip_icon_sub" );

				if( !_PartsEquipIconHead )
						_PartsEquipIconHead = GetParts<parts_equip_icon> ( "parts_equip_icon_head" );

				if( !_PartsEquipIconBody )
						_PartsEquipIconBody = GetParts<parts_equip_icon> ( "parts_equip_icon_body" );
		}

		protected override void OnEnableRun ()
		{
				base.OnEnableRun ();
		}


		protected override void OnUpdateFirstRun ()
		{
				base.OnUpdateFirstRun();
				// Waiting on isMan.HasValue avoids reading the nullable gender before it has been
				// assigned.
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

		protected override void OnDisableRun ()
		{
				base.OnDisableRun ();
		}

		public void OnBackToTown()
		{
		}

		public void SetMan( AvatarInfo aAvatarInfo )
		{
		}

		public void SetWoman( AvatarInfo aAvatarInfo )
		{
		}

		public void SetEquipChangeAni()
		{
				string aniName = null;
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
		}

		public override void TransitionMoveIn( bool aDontTransit = false)
		{
				base.TransitionMoveIn( aDontTransit );

				// The call is bound to this gameObject and fires after gMoveTime seconds, the same
				// duration passed to the base transition.
				LeanTween.delayedCall( gameObject, gMoveTime, () => {
				} );
		}

		public override void TransitionMoveOut ( bool aDontTransit = false)
		{
				base.TransitionMoveOut ( aDontTransit );
		}
}
