/*
 * Periodically stamps a copy of this object's current mesh, pose and materials as a separate
 * GameObject placed slightly behind it. Each copy's ColorModulation is faded from fromColor to
 * toColor over lifeTime. Update handles spawning on a timer, and each spawn starts a Fading
 * coroutine on this component that recolours that copy every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class Afterimage : MonoBehaviour {
    MeshFilter meshFilter;
    float oddTime = 0;
    public float spawnTimeSpan = 0.1f;
    public float lifeTime = 0.5f;

    public Color fromColor = Color.gray;
    public Color toColor = Color.gray;

    void Awake () {
        meshFilter = GetComponent<MeshFilter>();
    }

	void Update () {
        oddTime += Time.deltaTime;
        // Whole spans are subtracted until oddTime reaches zero or below. For example, with a span
        // of 0.1 and oddTime at 0.25, it steps to 0.15, then 0.05, then -0.05, so the next spawn
        // waits slightly longer.
        if (oddTime > spawnTimeSpan) {
            while (oddTime > 0f)
                oddTime -= spawnTimeSpan;

            var newGo = new GameObject("Afterimage", new System.Type[] {typeof(MeshFilter), typeof(MeshRenderer), typeof(ColorModulation), typeof(DestroyAfterTime)});
            var pos = transform.position;
            pos.z += 0.005f;    // 원본과 z-fighting 방지를 위해 z 조금 늘려준다
            newGo.transform.position = pos;
            newGo.transform.rotation = transform.rotation;
            newGo.transform.localScale = transform.localScale;
            // Copies the mesh so the afterimage keeps this frame's shape even if the source mesh
            // changes later. The copy is destroyed after lifeTime.
            var meshCopy = Instantiate(meshFilter.mesh);
            newGo.GetComponent<MeshFilter>().mesh = meshCopy;
            Destroy(meshCopy, lifeTime);
            newGo.GetComponent<Renderer>().materials = GetComponent<Renderer>().materials; // 머테리얼복사
            newGo.GetComponent<DestroyAfterTime>()._Time = lifeTime;
            var colorModulation = newGo.GetComponent<ColorModulation>();
            colorModulation.baseColor = fromColor;
            StartCoroutine(Fading(newGo, colorModulation));
        }
	}

    /// <summary>
    /// Runs on this component, not on the copy, so the copy stops fading if this component is
    /// disabled or destroyed.
    /// </summary>
    IEnumerator Fading(GameObject go, ColorModulation colorModulation) {
        float time = 0f;
        while (true) {
            var normalizedTime = Mathf.Clamp01(time / lifeTime);
            colorModulation.baseColor = Color.Lerp(fromColor, toColor, normalizedTime);
            colorModulation.alternateColor = colorModulation.baseColor;
            // The colour is set before this check, so the final pass applies exactly toColor
            // before the loop ends.
            if (time >= lifeTime) break;

            yield return null;
            time += Time.deltaTime;
        }
    }
}
