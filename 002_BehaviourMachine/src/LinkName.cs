/*
 * While editing, renames this GameObject after its parent, or after _TraTarget when _LinkToParent
 * is off.
 */
using UnityEngine;

public class LinkName : LateManagedExecInEdit
{
  public  Transform          _TraTarget;
  public  bool               _LinkToParent =         true;

  protected override void LateUpdateEdit()
  {
    if ( _LinkToParent )
    {
      name = transform.parent.name;
    }
    else
    {
      name = _TraTarget.name;
    }
  }
}
