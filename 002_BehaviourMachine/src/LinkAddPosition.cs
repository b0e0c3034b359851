/*
 * Sets only this object's world x to the target's x plus addX scaled by the owner character's
 * _direction. For example, target x 3, addX 0.5 and direction -1 give 2.5.
 */
using UnityEngine;

public class LinkAddPosition : LateManagedExecInEdit
{
  public  Transform          _TraTarget;
  public  BattleCharacter    _TargetParent;

  public  bool               _LinkPosX;

  Vector3  _PosOffset;
  Vector3  _OldPosOffset;

  public  float              addX;

  float                      _addX;

  public  float              direction;

  protected override void LateUpdateBoth()
  {
    _PosOffset = _TraTarget.position;
    // Copied every frame, even when x linking is off, so the public field always mirrors the
    // character.
    direction = _TargetParent._direction;

    if ( _LinkPosX )
    {
      this.transform.SetPositionX(_PosOffset.x + addX * direction);
    }
  }
}
