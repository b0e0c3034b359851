/*
 * Makes this object follow a target transform in position, rotation and scale, in one of two
 * modes. With _LinkTransForm at NONE, it copies the target's values and then adds offsets in local
 * space. In the other modes it reads a tip and a base bone from the target's PlayerCharacter,
 * retargets to the base bone and grows any HitCollider on this object by the bone span. It then
 * places itself a fraction of the way along that span. Running every LateUpdateBoth, the two bones
 * keep their last looked-up values between frames.
 */
using UnityEngine;

public class LinkTransform : LateManagedExecInEdit
{
  public enum   _LINK_TRANSFORM
  {
    NONE,
    WEAPON,
    L_HAND,
    R_HAND,
  }

  public  Transform    _TraTarget;

  public  bool         _LinkPos;
  public  bool         _LinkRot;
  public  bool         _LinkScale;

  public  bool         _FreezeX;
  public  bool         _FreezeY;

  public  Vector3      _PosOffset;
  public  Vector3      _RotOffset;
  public  Vector3      _ScaleOffset;

  public  float        _offsetWeapon         = 0.5f;
  public  float        _WeaponCellSize       = 1.0f;

  public  _LINK_TRANSFORM _LinkTransForm;
  Transform           _TraWeaponTop;
  Transform           _TraWeaponHand;
  public  bool        _UpdateComponent      =         true;

  public  bool         rotateReverse;
  Vector3              dis;
  Vector3              wpOffset;

  PlayerCharacter      playerCharacter;
  HitCollider          hitCol;

  protected override void LateUpdateBoth()
  {
    if( _TraTarget == null ){
      return;
    }

    // Each mode picks a tip and base pair: weapon top and hand, or a hand's tip and elbow.
    if( _LinkTransForm != _LINK_TRANSFORM.NONE ){
      playerCharacter = _TraTarget.GetComponent<PlayerCharacter>();
      if( playerCharacter ){

        switch( _LinkTransForm ){
          case _LINK_TRANSFORM.WEAPON:
            _TraWeaponTop = playerCharacter._weaponTop;
            _TraWeaponHand = playerCharacter._weaponHand;
            break;

          case _LINK_TRANSFORM.L_HAND:
            _TraWeaponTop  = playerCharacter._l_hand_tip;
            _TraWeaponHand = playerCharacter._l_hand_elbow;
            break;

          case _LINK_TRANSFORM.R_HAND:
            _TraWeaponTop  = playerCharacter._r_hand_tip;
            _TraWeaponHand = playerCharacter._r_hand_elbow;
            break;

          default:
            break;
        }

        if( _TraWeaponHand != null ) {
          // From here on the target is the base bone, so later frames look for PlayerCharacter on
          // that bone instead of the original target.
          _TraTarget = _TraWeaponHand;
        }

        hitCol = this.gameObject.GetComponent<HitCollider>();
        if( hitCol != null && _TraWeaponHand != null && _TraWeaponTop != null ){
          // Adds to the size every time this branch runs. A span of 2 with cell size 1 adds 1 to
          // both x and y.
          hitCol._V3Size.x += Vector3.Distance(_TraWeaponHand.position, _TraWeaponTop.position) * _WeaponCellSize / 2;
          hitCol._V3Size.y += Vector3.Distance(_TraWeaponHand.position, _TraWeaponTop.position) * _WeaponCellSize / 2;
        }
      }

      if( _LinkPos && _TraWeaponHand != null && _TraWeaponTop != null ){
        dis = _TraWeaponTop.position - _TraWeaponHand.position;
        // Atan2 followed by cos and sin gives the unit direction of the span projected onto the XY
        // plane, ignoring z.
        float rad = Mathf.Atan2(dis.y, dis.x);
        wpOffset = Vector3.right * Mathf.Cos(rad) + Vector3.up * Mathf.Sin(rad);

        // The full 3D distance scales the offset. With the hand at (0,0,0), the tip at (0,2,0) and
        // _offsetWeapon 0.5, the object lands at (0,1,0), the middle of the span.
        float pallet = Vector3.Distance( _TraWeaponHand.position, _TraWeaponTop.position );

        // Freezing X moves only world y and pins local x to the parent. Freezing Y does the
        // reverse.
        if( _FreezeX ){
          transform.SetPositionY( _TraTarget.position.y + _PosOffset.y + ( wpOffset.y * pallet * _offsetWeapon ) );
          transform.SetLocalPositionX( 0.0f );
        }
        else if( _FreezeY ){
          transform.SetPositionX( _TraTarget.position.x + _PosOffset.x + ( wpOffset.x * pallet * _offsetWeapon ) );
          transform.SetLocalPositionY( 0.0f );
        }
        else{
          transform.position = _TraTarget.position + _PosOffset + ( wpOffset * pallet * _offsetWeapon );
        }
      }

      if( _LinkRot ){
        // rotateReverse applies the inverse of the offset rotation instead of the offset itself.
        transform.rotation = _TraTarget.rotation * ( rotateReverse ? Quaternion.Inverse(Quaternion.Euler(_RotOffset)) : Quaternion.Euler(_RotOffset) );
      }

      if( _LinkScale ){
        transform.localScale = _TraTarget.localScale + _ScaleOffset;
      }

      _UpdateComponent = false;
    }
    else{
      if (_LinkPos) {
        // The offset is added to localPosition after the world copy, so it is measured in the
        // parent's space, not in world space.
        transform.position   =  _TraTarget.position;
        transform.localPosition += _PosOffset;
      }

      if (_LinkRot) {
        // Euler offsets are likewise added in local angles after copying the target's world
        // angles.
        transform.eulerAngles   =  _TraTarget.eulerAngles;
        transform.localEulerAngles += _RotOffset;
      }

      if ( _LinkScale ) {
        transform.localScale = _TraTarget.localScale + _ScaleOffset;
      }
    }
  }
}
