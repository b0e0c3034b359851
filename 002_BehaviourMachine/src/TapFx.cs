/*
 * Plays tap feedback at the first touch. When a touch starts it shows a circle animation and a
 * short particle burst at that point. A longer particle effect follows the finger while it is
 * held, and that effect stops emitting on release. _Phase persists between frames, so the last
 * phase's effect keeps being applied until the next touch event.
 */
using UnityEngine;

public class TapFx : MonoBehaviour
{
    public ParticleSystem _ParticleSystemShort;
    public ParticleSystem _ParticleSystemLong;
    public Animator _Animator;

    Phase _Phase;

    /// <summary>
    /// None -> Down -> Stay -> Up
    /// </summary>
    enum Phase
    {
        none,
        down,
        stay,
        up
    }

    void Awake()
    {
        // Everything starts hidden and emptied so nothing shows before the first touch.
        _Animator.gameObject.SetActive(false);
        _ParticleSystemShort.gameObject.SetActive(false);
        _ParticleSystemLong.gameObject.SetActive(false);
        _ParticleSystemShort.Stop();
        _ParticleSystemShort.Clear();
        _ParticleSystemLong.Stop();
        _ParticleSystemLong.Clear();
    }

    void Update()
    {
        Vector2 V2Down = Vector2.zero;
        Vector2 V2Stay = Vector2.zero;

        // Only touch 0 is read; with no touches the previous phase is kept.
        if (Input.touchCount != 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                V2Down = Input.GetTouch(0).position;
                V2Stay = V2Down;
                _Phase = Phase.down;
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Moved
                || Input.GetTouch(0).phase == TouchPhase.Stationary)
            {
                V2Stay = Input.GetTouch(0).position;
                _Phase = Phase.stay;
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Ended
                || Input.GetTouch(0).phase == TouchPhase.Canceled)
            {
                _Phase = Phase.up;
            }
        }

        switch (_Phase)
        {
            // The down phase lasts only the frame in which the touch begins, because the next
            // frame reports Moved or Stationary. Calling Animator.Play with time 0 restarts the
            // circle from its start.
            case Phase.down:
                _Animator.gameObject.SetActive(true);
                _ParticleSystemShort.gameObject.SetActive(true);
                _ParticleSystemLong.gameObject.SetActive(true);
                _ParticleSystemShort.Play();
                _ParticleSystemLong.Play();
                _ParticleSystemLong.enableEmission = true;
                _Animator.Play("Tap_Circle", 0, 0);
                _Animator.transform.position = UICamera.currentCamera.ScreenToWorldPoint(V2Down);
                _ParticleSystemShort.transform.position = UICamera.currentCamera.ScreenToWorldPoint(V2Down);
                break;
            case Phase.stay:
                _ParticleSystemLong.transform.position = UICamera.currentCamera.ScreenToWorldPoint(V2Stay);
                break;
            case Phase.up:
                // Only emission stops; the live long particles, the short burst and the animation
                // are left running.
                _ParticleSystemLong.enableEmission = false;
                break;
        }
    }
}
