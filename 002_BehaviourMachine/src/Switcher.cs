/*
 * On enable, has its assigned root deactivate every other registered switcher.
 */
using UnityEngine;

public class Switcher : ExecInEdit
{
    public SwitcherRoot _Root;

    protected override void OnEnableRun()
    {
        if (_Root)
        {
            _Root.DeactivateElse(this);
        }
    }
}
