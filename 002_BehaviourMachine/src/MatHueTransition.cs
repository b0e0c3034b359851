/*
 * Cycles the hue of this object's material tint. Awake reads the starting "_TintColor" into HSB
 * form. A coroutine started on each enable then raises hue by 0.01 * _changeSpeed every frame,
 * wraps it to 0 once it passes 1, and writes the tint back.
 */
using UnityEngine;
using System.Collections;
//Transition a material's shader param over time
public class MatHueTransition : MonoBehaviour {

    [SerializeField]
    private float _changeSpeed;
    //params
    [HideInInspector]
    public HSBColor hsbColor=new HSBColor();

    //cache
    private Renderer _renderer;
    private Material _material;

    void Awake()
    {
        _renderer = GetComponent<Renderer>( );

        if (_renderer != null && _renderer.material != null)
        {
            // In Unity, Renderer.material returns this renderer's own material instance, so only
            // this object's tint changes.
            _material = _renderer.material;
        }

        if (_material != null)
        {
            hsbColor = new HSBColor(_material.GetColor("_TintColor"));
        }

    }

    void OnEnable()
    {
        StartCoroutine(Transition());
    }

    IEnumerator Transition()
    {
        while (true)
        {
            yield return null;
            if (_material == null)
            {
                continue;
            }

            // Example: with _changeSpeed = 2, hue advances 0.02 per frame and completes a full
            // cycle in about 50 frames.
            hsbColor.h += 0.01f * _changeSpeed;
            if (hsbColor.h > 1)
            {
                hsbColor.h = 0;
            }
            _material.SetColor("_TintColor", hsbColor.ToColor());
        }
    }

}
