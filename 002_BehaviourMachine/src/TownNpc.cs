/*
 * Shows a speech bubble above an NPC while the local player stands within range, placing the
 * bubble in UI space every frame.
 */
using UnityEngine;

public class TownNpc : MonoBehaviour {
    public Transform _TraFukidashi;

    public float _FukidashiRange = 3.0f;

    public float _FukidashiY = 3.5f;


    // Use this for initialization
    void Start () {
        transform.SetPositionZ( transform.position.y );
    }

    public static Vector3 WorldToUI( Vector3 point , Camera camera = null )
    {
        Vector3 tmpPos = Camera.main.WorldToScreenPoint( point );
        // The world point goes to screen space through the main camera, then back to world space
        // through the given camera or UICamera.currentCamera. z is then cleared for the UI plane.
        Vector3 tmpUIDist = camera != null ? camera.ScreenToWorldPoint( tmpPos ) : UICamera.currentCamera.ScreenToWorldPoint( tmpPos );
        tmpUIDist.z = 0.0f;
        return ( tmpUIDist );
    }

    // Update is called once per frame
    void Update () {
        _TraFukidashi.position = WorldToUI( transform.position + Vector3.up * _FukidashiY );
        if ( NearPlayer() ) {
            _TraFukidashi.gameObject.SetActive( true );
        } else {
            _TraFukidashi.gameObject.SetActive( false );
        }
    }

    bool NearPlayer()
    {
        if ( PlayerCharacter.LocalPlayer == null ) {
            return false;
        }
        // The Vector2 conversion drops z, so only the x and y distance counts.
        if ( Vector2.Distance( transform.position, PlayerCharacter.LocalPlayer.transform.position ) < _FukidashiRange ) {
            return true;
        }

        return false;
    }
}
