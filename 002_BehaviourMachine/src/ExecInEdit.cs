using UnityEngine;


/// <summary>
/// Unity's own Update and LateUpdate call Both, then Run. This class never calls UpdateEdit,
/// LateUpdateEdit or OnUpdateFirstRun, and has no FixedUpdate hook.
/// </summary>
public class ExecInEdit : ExecInEditBase
{
    private void Update()
    {
        UpdateBoth();
        UpdateRun();
    }

    private void LateUpdate()
    {
        LateUpdateBoth();
        LateUpdateRun();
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
