/*
 * Sets the fade texture to opaque black or fully transparent; each call does nothing when no
 * texture is assigned.
 */
using UnityEngine;

public class TutorialBlack : SingletonMonoBehaviour<TutorialBlack>
{
    public UITexture _fade;

    public void BlackOut()
    {
        if (_fade != null)
        {
            _fade.color = Color.black;
        }
    }

    public void Clear()
    {
        if (_fade != null)
        {
            _fade.color = Color.clear;
        }
    }
}
