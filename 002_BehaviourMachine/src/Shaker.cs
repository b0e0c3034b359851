/*
 * Shakes a transform left and right around a saved x position. DoShake arms the time, intensity
 * and decay, and LateUpdate then swings between +intensity and -intensity, shrinking the swing
 * until the time runs out. After that it puts x back and clears the shaking flag.
 */
using UnityEngine;

public class Shaker : LordaVik
{
    public bool shaking = false;

    public Transform target = null;

    //振動値です。
    [SerializeField] float _shakeIntensity = 0;
    //振れ幅の減少量です。
    [SerializeField] float _shakeDecay = 0;
    //振動時間です。
    [SerializeField]  float _shakeTime = 0;
    /// <summary>
    /// 振動の中心です。
    /// </summary>
    Vector3 _originalPos;
    //振動方向のオンオフ。
    bool   _reverse;
    //描画間引くカウンタ。
    int _frmCnt;

    void Start()
    {
        shaking = false;
    }

    void LateUpdate()
    {
        //時間で管理します。
        if (_shakeTime > 0)
        {
            //ゲーム停止中は止める
            if (Time.timeScale == 0)
            {
                return;
            }

            // Only odd frame counts move the target, and time is subtracted only on those frames.
            // For example, a time of 0.5 at 60 fps lasts about 60 frames.
            if (((++_frmCnt) % 2) == 0)
            {
                return;
            }

            float x = !_reverse ? _shakeIntensity : -_shakeIntensity;
            var tp = target.localPosition;
            // Only x is driven, while y and z are read live, so other motion on those axes is
            // kept.
            target.localPosition = new Vector3(_originalPos.x + x, tp.y, tp.z);
            _reverse = !_reverse;
            //振れ幅減少させる。
            _shakeIntensity -= _shakeDecay * Time.timeScale;
            _shakeTime -= Time.deltaTime;
        }
        else if (shaking)
        {
        	// x is restored only when the target is another transform.
        	if(target == transform)
        	{
        	}
        	else
        	{
	            var tp = target.localPosition;
	            target.localPosition = new Vector3(_originalPos.x, tp.y, tp.z);
        	}
            shaking = false;
            _frmCnt = 0;
        }
    }

    public void DoShake(float time, float intensity, float decay)
    {
    	if(target == null)
    	{
    		target = transform;
    	}

        // The centre is captured only when idle, so a new shake during a shake keeps the first
        // centre instead of an offset position.
        if (shaking == false)
        {
            _originalPos = target.localPosition;
        }
        _shakeTime = time;
        _shakeIntensity = intensity;
        _shakeDecay	= decay;
        shaking	= true;
    }
}
