/*
 * Fires _OnLongClick once when a press lasts longer than _Duration seconds; a release or any drag
 * resets the timer. OnPress and OnDrag are the messages NGUI sends to the pressed object.
 */
using UnityEngine;
using System;

public class OnLongClickListener : MonoBehaviour
{
    public float _Duration = 0.4f;
    private float _TouchTime;
    private bool _TouchStart;

    public Action _OnLongClick;

    void OnPress(bool pressed)
    {
        if (pressed)
        {
            _TouchStart = true;
            return;
        }

        Reset();

        // A release also re-enables this object's collider when it has one.
        if( gameObject.GetComponent<Collider>() != null ){
            gameObject.GetComponent<Collider>().enabled = true;
        }
    }

    void OnDrag( Vector2 delta )
    {
        Reset();
    }

    void Reset()
    {
        _TouchTime = 0f;
        _TouchStart = false;
    }

    void Update()
    {
        if (_TouchStart)
        {
            _TouchTime += Time.deltaTime;

            // The comparison is strict, so with 0.4 the callback fires on the first frame where
            // the held time passes 0.4. Reset runs first, so a continued hold does not fire again
            // until a new press.
            if (_Duration < _TouchTime)
            {
                Reset();

                if (_OnLongClick != null)
                {
                    _OnLongClick();
                }
            }
        }
    }
}
