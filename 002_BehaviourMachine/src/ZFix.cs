/*
 * Keeps the object's world x and y but forces its world z to a base transform's z plus _ZFix,
 * which fixes its depth relative to a character. LateUpdateBoth resolves the base each frame while
 * it is unset. It first uses the local player's _skeleton when the parent is that player, then
 * falls back to a BattleCharacter found through GetComponentFromParent. In the editor, ticking
 * _SetRelativeZValueOfTraBase captures the current depth gap into _ZFix.
 */
using UnityEngine;

public class ZFix : LateManagedExecInEdit
{
  public  Transform        _TraBase;
  public  float            _ZFix;

  private Vector3          _V3Pos;

  [SerializeField]
  private bool             _SetRelativeZValueOfTraBase;

  protected override void LateUpdateBoth()
  {
    if( _TraBase == null && PlayerCharacter.LocalPlayer != null && transform.parent == PlayerCharacter.LocalPlayer.transform ) {
      _TraBase = PlayerCharacter.LocalPlayer._skeleton;
    }

    if ( _TraBase == null )
    {
      // Retried every frame while no base is found, so a character added later is picked up.
      BattleCharacter  bcFromParent = transform.GetComponentFromParent<BattleCharacter>();

      if ( bcFromParent != null )
      {
        _TraBase = bcFromParent.transform;
      }
    }

    if ( _TraBase != null )
    {
      _V3Pos = this.transform.position;
      _V3Pos.z = _TraBase.position.z + _ZFix;
      this.transform.position = _V3Pos;
    }
  }

  protected override void OnValidateEdit()
  {
    base.OnValidateEdit();

    // Acts as a one-shot button. With own z 5 and base z 3, _ZFix becomes 2 and the flag is
    // cleared. If no base is set, an error is logged and the flag stays set.
    if ( _SetRelativeZValueOfTraBase )
    {
      if ( _TraBase == null )
      {
        Debug.LogError( "_TraBase is not set." );
        return;
      }

      _ZFix = transform.position.z - _TraBase.position.z;

      _SetRelativeZValueOfTraBase = false;
    }
  }

}
