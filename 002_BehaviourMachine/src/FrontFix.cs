/*
 * Mirrors the object along its local z axis whenever its forward direction crosses a reference
 * direction in world z. Each LateUpdateBoth compares the z of _Relative with the z of the current
 * forward vector. It flips localScale.z only when that comparison differs from the value stored
 * last frame. Gizmos draw both directions from the object's position.
 */
using UnityEngine;

public class FrontFix : LateManagedExecInEdit
{
  /// <summary>
  /// Serialized, so if its stored value disagrees with the first frame's comparison, the scale
  /// flips on that first frame.
  /// </summary>
  public bool _LastDir;

  public Vector3  _Relative = Vector3.right;

  protected override void LateUpdateBoth()
  {
    bool  dir;

    // The shared position cancels out, so this only compares _Relative.z with forward.z. With
    // _Relative = right (z 0), a forward.z of -0.5 gives true and 0.3 gives false.
    if ( ( this.transform.position + _Relative ).z > ( this.transform.position + this.transform.forward ).z )
    {
      dir = true;
    }
    else
    {
      dir = false;
    }

   // Flipping only on a change means repeated frames on the same side leave the scale alone.
   if ( _LastDir != dir )
    {
      this.transform.SetLocalScaleZ( this.transform.localScale.z * -1 );
    }

    _LastDir = dir;
  }

  void OnDrawGizmos()
  {
    Gizmos.color = Color.red;
    Gizmos.DrawLine( this.transform.position, this.transform.position + _Relative );
    Gizmos.color = Color.green;
    Gizmos.DrawLine( this.transform.position, this.transform.position + this.transform.forward );

    Gizmos.color = Color.green;
    Gizmos.DrawWireCube( this.transform.position + this.transform.forward, Vector3.one / 10.0f );
    Gizmos.color = Color.red;
    Gizmos.DrawWireCube( this.transform.position + _Relative, Vector3.one / 10.0f );
    Gizmos.color = Color.white;
    Gizmos.DrawWireCube( this.transform.position, Vector3.one / 10.0f );
  }
}
