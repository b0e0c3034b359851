/*
 * Turns the object so its forward axis points along _Target with _Up as the up hint. The rotation
 * is skipped when the two vectors are zero or nearly parallel, because their cross product then
 * leaves no usable roll. For example, _Target (0,1,0) with _Up (0,1,0) has a zero cross product
 * and changes nothing.
 */
using UnityEngine;

public class RotationFix : LateManagedExecInEdit
{
  public  Vector3        _Target  =       Vector3.forward;
  public  Vector3        _Up      =       Vector3.up;
  
  protected override void LateUpdateBoth()
  {
    if ( Vector3.Cross( _Target, _Up ).sqrMagnitude > 1e-7f )
    {
      this.transform.LookAt( this.transform.position + _Target, _Up );
    }
  }
}
