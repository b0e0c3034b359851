/*
 * Positions a ground marker under a target in a layout where height above ground is y minus z.
 * OnEnable reads the shooter's ground height, then raises this object by the target's height when
 * its own height differs, and also by the collider's y size. Each LateUpdateBoth takes the
 * target's x, puts the target's z in y, and pushes z by _ZFix. It deactivates the object when the
 * target's height goes negative and always fixes the rotation at 90 degrees around z.
 */
using UnityEngine;

public class ShotGroundFix : ExecInEditNoUpdate
{
  public GameObject  _shooter;
  public GameObject  _target;
  public HitCollider _target_collider;

  public float       _ZFix;

  private float      _ground;

  public bool _start;

  void OnEnable()
  {
    // _shooter, _target and _target_collider are read here without checks, so all three must be
    // assigned before the object is enabled.
    _ground = _shooter.transform.localPosition.y - _shooter.transform.localPosition.z;

    if ( this.transform.position.y - this.transform.position.z != _ground)
    {
      transform.AddLocalPositionY( _target.transform.position.y - _target.transform.position.z );
    }

    transform.AddLocalPositionY( _target_collider._V3Size.y );

    _start = true;
  }

  protected override void LateUpdateBoth()
  {
    if ( _target == null )
    {
      return;
    }


    Vector3  pos = this.transform.position;

    pos.x = _target.transform.position.x;
    // Using the target's z as y puts the marker at zero height, directly below the target.
    pos.y = _target.transform.position.z;
    pos.z = _target.transform.position.z + _ZFix;

    // ターゲットが地上より下に行ったら表示を消す.
    if ( _target.transform.position.y - _target.transform.position.z < 0 )
    {
      // Deactivation does not stop this frame. The rotation and position below are still written.
      gameObject.SetActive( false );
    }
    else
    {
      transform.SetLocalPositionY( 0 );
    }

    transform.SetEulerAngles( 0.0f, 0.0f, 90.0f );

    this.transform.position = pos;
  }
}
