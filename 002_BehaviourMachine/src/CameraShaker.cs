/*
 * Shakes the camera by writing a random offset into CameraController's shake offset on every other
 * frame until a shrinking intensity reaches zero. A second routine pulses the controller's zoom
 * ratio.
 */
using System;
using System.Collections;
using UnityEngine;

public class CameraShaker : MonoBehaviour
{
    public bool Shaking;
    public float ShakeDecay;
    public float ShakeIntensity;

    public Vector3 _rand;

    private Quaternion OriginalRot;

    Vector3 temp;

    Vector3 last;

    private int cnt;

    CameraController _CameraController;




    void Start()
    {
        Shaking = false;

        last = new Vector3(0, 0, 0);
        _CameraController = CameraController.instance;
    }



    /// <summary>
    /// time is the starting intensity, not a duration. A value of 0.5 with decay 0.1 gives roughly
    /// 5 offset updates over about 10 frames at timeScale 1.
    /// </summary>
    public void DoShake(float time, float decay)
    {
        ShakeIntensity = time;
        ShakeDecay = decay;

        Shaking = true;

        last = Vector3.zero;
        temp = Vector3.zero;

        StartCoroutine(DoShakeRoutine());
    }

    IEnumerator DoShakeRoutine()
    {
        while (ShakeIntensity > 0)
        {
            cnt++;

            // 処理軽減のため2フレームごとの更新
            if (cnt % 2 == 0)
            {
                yield return null;
            }
            else
            {
                temp = last;
                Vector3 rand = UnityEngine.Random.insideUnitSphere * ShakeIntensity;
                // Each offset sums the previous and the new sample, with y scaled down by 3.6 and
                // z left out.
                last = new Vector3(rand.x, rand.y / 3.6F, rand.z / 3.6F);



                _rand = rand;

                _CameraController._shakeOffset = new Vector3(temp.x + last.x, temp.y + last.y, 0);
                // Scaling by timeScale keeps the shake from fading while time is stopped.
                ShakeIntensity -= ShakeDecay * Time.timeScale;

                // 強制的に正規座標にリセットする為バウンドが発生しないように。
                if (ShakeIntensity <= 0)
                {
                    _CameraController._shakeOffset = new Vector3(0, 0, 0);
                    Shaking = false;
                    cnt = 0;
                }


                yield return null;
            }
        }
    }


    public void DoZoomShake(float time, float force = 0.3f, float span = 0.07f)
    {
    }


    /// <summary>
    /// Alternates every span seconds between holding the ratio at 1 and raising it by force per
    /// second. With 0.3 and 0.07, each rise adds about 0.021 before snapping back, and the ratio
    /// ends at 1 when time runs out.
    /// </summary>
    IEnumerator DoZoomShakeRoutien(float time, float force, float span)
    {
        float timer = 0f;
        float spanTimer = 0f;
        bool zoomSwitch = false;
        while (timer < time)
        {
            if (zoomSwitch)
            {
                _CameraController._ShakerRatio += Time.deltaTime * force;
            }
            else
            {
                _CameraController._ShakerRatio = 1f;
            }

            if (spanTimer > span)
            {
                spanTimer = 0f;
                zoomSwitch = !zoomSwitch;
            }

            timer += Time.deltaTime;
            spanTimer += Time.deltaTime;
            yield return null;
        }
        _CameraController._ShakerRatio = 1f;
    }
}
