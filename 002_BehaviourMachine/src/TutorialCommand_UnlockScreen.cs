/*
 * At init, undoes the screen lock recorded by TutorialCommand_LockScreen. The background's screen
 * number and movable-area collider get their saved values back, and the shared movable area and
 * rect are recomputed from them.
 */
using UnityEngine;

public class TutorialCommand_UnlockScreen : TutorialCommandCompornent
{
	public override bool OnInit()
	{
		// Nothing happens unless a BackgroundManager exists and a lock is recorded.
		if(SingletonExecInEdit<BackgroundManager>.hasInstance){
			if( TutorialCommand_LockScreen.currentLock ){
				TutorialCommand_LockScreen cLock = TutorialCommand_LockScreen.currentLock;

				BackgroundInfo info = cLock.targetBgInfo;
				info._Screen           = cLock.savedScreenNo;
				info._MovableAreaCollider = cLock.savedMovableArea;
				// The static area must be recomputed from the restored collider before the rect is
				// copied from it.
				BackgroundInfo._CurMovableArea = info.GetMovableArea();
			
				BackgroundInfo._CurMovableRect.xMin = BackgroundInfo._CurMovableArea.min.x;
				BackgroundInfo._CurMovableRect.xMax = BackgroundInfo._CurMovableArea.max.x;
				BackgroundInfo._CurMovableRect.yMin = BackgroundInfo._CurMovableArea.min.y;
				BackgroundInfo._CurMovableRect.yMax = BackgroundInfo._CurMovableArea.max.y;

				// Clearing the record makes a second unlock a no-op until another lock is made.
				TutorialCommand_LockScreen.currentLock = null;
			}
		}

		return true;
	}

	public override bool OnRun()
	{
		return true;
	}

	public override void OnFinish(){
		base.OnFinish();
	}
}
