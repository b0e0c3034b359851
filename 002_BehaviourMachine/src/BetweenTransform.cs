/*
 * Holds this transform halfway between two target transforms in world position, local scale and
 * rotation, recomputed in LateUpdateBoth. Both targets must be assigned, because every step reads
 * them without a null check. OnDrawGizmos marks the two targets and this midpoint, and draws the
 * axis picked by _Dir for all three so their orientations can be compared.
 */
using UnityEngine;

public class BetweenTransform : ExecInEditNoUpdate
{
  public  Transform  _TraTargetA;
  public  Transform  _TraTargetB;
  public  Transform  _TraBase;

  public enum  Dir
  {
    x,
    y,
    z,
  }

  /// <summary>
  /// Only selects which local axis the gizmos draw and has no effect on placement.
  /// </summary>
  public Dir         _Dir;

  protected override void LateUpdateBoth()
  {
    // Targets at (0,0,0) and (2,4,0) put this object at (1,2,0). Scale is averaged the same way,
    // component by component.
    this.transform.position = ( _TraTargetA.position   + _TraTargetB.position   ) / 2.0f;
    this.transform.localScale = ( _TraTargetA.localScale + _TraTargetB.localScale ) / 2.0f;
    // Quaternion.Lerp at 0.5 gives the halfway orientation between the two rotations.
    this.transform.rotation = Quaternion.Lerp( _TraTargetA.rotation, _TraTargetB.rotation, 0.5f );
  }

  void OnDrawGizmos()
  {
    Gizmos.color = Color.magenta;

    // Small cubes mark the targets and a cube twice their size marks the midpoint.
    Gizmos.DrawWireCube( _TraTargetA.position, Vector3.one / 20.0f );
    Gizmos.DrawWireCube( _TraTargetB.position, Vector3.one / 20.0f );
    Gizmos.DrawLine( _TraTargetA.position, _TraTargetB.position );
    Gizmos.DrawWireCube( this.transform.position, Vector3.one / 10.0f );

    Gizmos.color = Color.green;

    switch ( _Dir )
    {
    case  Dir.x :
      Gizmos.DrawLine( _TraTargetA.position, _TraTargetA.position + _TraTargetA.right );
      Gizmos.DrawLine( _TraTargetB.position, _TraTargetB.position + _TraTargetB.right );
      Gizmos.DrawLine( this.transform.position, this.transform.position + this.transform.right );
      break;
    case  Dir.y :
      Gizmos.DrawLine( _TraTargetA.position, _TraTargetA.position + _TraTargetA.up );
      Gizmos.DrawLine( _TraTargetB.position, _TraTargetB.position + _TraTargetB.up );
      Gizmos.DrawLine( this.transform.position, this.transform.position + this.transform.up );
      break;
    case  Dir.z :
      Gizmos.DrawLine( _TraTargetA.position, _TraTargetA.position + _TraTargetA.forward );
      Gizmos.DrawLine( _TraTargetB.position, _TraTargetB.position + _TraTargetB.forward );
      Gizmos.DrawLine( this.transform.position, this.transform.position + this.transform.forward );
      break;
    }
  }
}
