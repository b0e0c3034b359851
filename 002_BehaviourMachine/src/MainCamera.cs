/*
 * Switches the main camera between its starting framing and a zoomed-in, x-centred framing chosen
 * by the fade flag, once an object named "character" exists.
 */
using UnityEngine;

public class MainCamera : MonoBehaviour
{
    public bool fade = false;
    private GameObject _target;
    private Vector3 _originPos;
    // Use this for initialization
    void Start()
    {
        _originPos = Camera.main.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (_target == null)
        {
            // Nothing else happens until this lookup succeeds; Find repeats every frame until
            // then.
            _target = GameObject.Find("character");
            return;
        }
        if (fade)
        {
            // Shrinks by 0.05 per frame, so going from 5 down to the floor of 4 takes 20 frames.
            Camera.main.orthographicSize -= 0.05f;
            if (Camera.main.orthographicSize < 4.0f)
            {
                Camera.main.orthographicSize = 4.0f;
            }
            Vector3 pos = _originPos;
            pos.x = 0.0f;
            Camera.main.transform.position = pos;
        }
        else
        {
            // Turning fade off snaps straight back to the start position and size 5, with no
            // easing.
            Camera.main.transform.position = _originPos;
            Camera.main.orthographicSize = 5.0f;
        }

    }
}
