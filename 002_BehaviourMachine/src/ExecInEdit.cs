using UnityEngine;


/// <summary>
/// Unity's own Update and LateUpdate call Both, then Run in play mode or Edit in the editor. This
/// class never calls OnUpdateFirstRun, and has no FixedUpdate hook.
/// </summary>
public class ExecInEdit : ExecInEditBase
{
    private void Update()
    {
        UpdateBoth();
        if (Application.isPlaying) UpdateRun(); else UpdateEdit();
    }

    private void LateUpdate()
    {
        LateUpdateBoth();
        if (Application.isPlaying) LateUpdateRun(); else LateUpdateEdit();
    }
    
        /* Mono Messages ExecInEdit */

        protected virtual void UpdateRun()
        {

        }

        protected virtual void UpdateEdit()
        {

        }

        protected virtual void UpdateBoth()
        {

        }

        protected virtual void OnUpdateFirstRun()
        {

        }

        protected virtual void LateUpdateRun()
        {

        }

        protected virtual void LateUpdateEdit()
        {

        }

        protected virtual void LateUpdateBoth()
        {

        }
    

}
