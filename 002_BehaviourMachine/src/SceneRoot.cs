/*
 * Keeps a child Scene object under a root placed at the origin. AwakeRun makes the child inactive,
 * and UpdateRun activates it once UserDataManager.ready is true. On StartRun it sets the camera's
 * follow-Y and top-block flags by scene type: both on for the battle map, follow only for town,
 * and both off for other scenes, which also clear the background.
 */
using UnityEngine;

public class SceneRoot : ExecInEditNoLateUpdate
{
    public GameObject _GoScene;
    
    protected override void AwakeEdit()
    {
        gameObject.name = "SceneRoot";
        transform.position = Vector3.zero;

        // A child is created only when no object is assigned, so an existing reference is kept.
        if (!_GoScene)
        {
            var goScene = new GameObject("Scene");
    	    goScene.transform.parent = transform;
    
    	    _GoScene = goScene;
        }
    }

    protected override void AwakeRun()
    {
        _GoScene.SetActive(false);
    }
    
	protected override void StartRun ()
    {
        base.StartRun();

        if(SceneManager._isBattleMapScene){
            SingletonExecInEditNoLateUpdate<CameraController>.instance._FollowYAxis = true;
            SingletonExecInEditNoLateUpdate<CameraController>.instance._BlockByTop = true;
        } else if(SceneManager._isTownScene){
            SingletonExecInEditNoLateUpdate<CameraController>.instance._FollowYAxis = true;
            SingletonExecInEditNoLateUpdate<CameraController>.instance._BlockByTop = false;
        } else {
            // Only this path checks for a missing camera; the battle map and town paths use the
            // instance directly.
            if (SingletonExecInEditNoLateUpdate<CameraController>.instance == null){
                return;
            }
            SingletonExecInEditNoLateUpdate<CameraController>.instance._FollowYAxis = false;
            SingletonExecInEditNoLateUpdate<CameraController>.instance._BlockByTop = false;
            SingletonExecInEdit<BackgroundManager>.instance.Clear();
        }
    }

	protected override void UpdateRun ()
    {
        // Activation is repeated on each frame while ready holds; nothing here makes the child
        // inactive again.
        if (UserDataManager.ready)
        {
            _GoScene.SetActive(true);
        }
    }
}
