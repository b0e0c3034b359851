/*
 * Drives a sprite that follows a target over the ground plane. The sprite takes the target's x and
 * puts its target-derived z, plus the offsets, into y and z. It hides the sprite once the target
 * drops below the height the shooter had when this component was enabled. Enabling it again shows
 * the sprite and recaptures that height.
 */
using UnityEngine;

public class GroundFix : DefaultManagedExecInEdit
{
  public GameObject  _shooter;
  public GameObject  _target;
  public Vector3     _offset;

  private SpriteRenderer  _imgSp;

  private float           _ground;

  protected override void AwakeRun()
  {
    base.AwakeRun();

    _imgSp = GetComponent<SpriteRenderer>();
  }

  protected override void OnEnableRun()
  {
    base.OnEnableRun();

    _imgSp.enabled = true;

    if ( _shooter != null )
    {
      // If _shooter is unset, _ground keeps its previous value, which is 0 before any capture.
      _ground = _shooter.transform.position.y;
    }
  }

  protected override void LateUpdateRun()
  {
    base.LateUpdateRun();

    if ( _target == null )
    {
      return;
    }
    
    Vector3  pos = _target.transform.position;

    // Only hides the sprite. Nothing here shows it again until the next enable.
    if ( pos.y < _ground )
    {
      _imgSp.enabled = false;
    }

    transform.position = new Vector3( pos.x + _offset.x, pos.z + _offset.y, pos.z + _offset.z );
    transform.SetEulerAnglesZ(0);
  }
}
