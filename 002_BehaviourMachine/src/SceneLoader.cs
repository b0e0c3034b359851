/*
 * AwakeEdit renames the object to SceneLoader and moves it to the origin; StartRun loads the level
 * named by _SceneName.
 */
using UnityEngine;

public class SceneLoader : ExecInEdit
{
    public string _SceneName;
    
    protected override void AwakeEdit()
    {
        gameObject.name = "SceneLoader";
        transform.position = Vector3.zero;
    }
    
    protected override void StartRun()
    {
        Application.LoadLevel(_SceneName);
    }
}
