/*
 * Fades every child SpriteRenderer out after an optional delay. It then hands over to onFinish
 * subscribers if there are any, and otherwise destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// フェードアウトして消えます。
/// </summary>
public class FadeOut : MonoBehaviour
{
	public event System.Action onFinish;

    [HideInInspector]
    public float delay;

    private Color alpha = new Color(0f, 0f, 0f, 0.3f);
    private List<SpriteRenderer> _SpriteRendererList = new List<SpriteRenderer>();

    void Start()
    {
        _SpriteRendererList.AddRange(GetComponentsInChildren<SpriteRenderer>());
    }

    void Update()
    {
        if(delay > 0f)
        {
            delay -= Time.deltaTime;
            return;
        }

        for (int i = 0; i < _SpriteRendererList.Count; i++)
        {
            var sr = _SpriteRendererList[i];

            if (sr.color.a >= 0)
            {
                // Only alpha drops, at 0.3 per second, so a fully opaque sprite needs about 3.3
                // seconds to fade out.
                sr.color -= alpha * Time.deltaTime;
            }

            // The first renderer to reach zero ends the fade for all of them. With no
            // SpriteRenderer children the loop never runs, so OnDone is never reached.
            if (sr.color.a <= 0)
            {
                enabled = false;
                OnDone();
                break;
            }
        }
    }

    protected virtual void OnDone()
    {
        if(onFinish != null)
        {
            onFinish();
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
