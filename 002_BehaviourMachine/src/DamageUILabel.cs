/*
 * The NGUI UILabel counterpart of the text-mesh damage number: the pool registers itself through
 * OnInstantiate, each enable restores the captured scale, and a damage call sets text, colour and
 * target scale before Show pops, flashes, lifts and fades the label and releases it to the pool.
 */
using UnityEngine;
using System;

public class DamageUILabel : MonoBehaviour , IPooledObject {
    public UILabel _Label;

    private GameObjectPool _pool;

    /// <summary>
    /// Zero means the prefab scale is still uncaptured; later enables reset the scale left by the
    /// pop tween.
    /// </summary>
    Vector3 _defaultScale = Vector3.zero;
    Vector3 _targetScale = Vector3.zero;

    void OnEnable() {
        this.OnPoolCreate();
    }

    void Remove() {
        _pool.ReleaseInstance(this.gameObject, false, false);
    }

    public void PlayerDamage(int damage, float scale = 1.1f, Color color = default(Color)) {
        if (color == default(Color)) color = Color.red;
        _Label.text = damage.ToString();
        _Label.color = color;
        _targetScale = new Vector3(scale, scale, scale);
        Show();
    }

    public void PlayerDamage(int damage, Color color) {
        this.PlayerDamage(damage, 1.1f, color);
    }

    public void EnemyDamage(int damage, float scale = 1.1f, Color color = default(Color)) {
        if (color == default(Color)) color = Color.yellow;
        _Label.text = damage.ToString();
        _Label.color = color;
        _targetScale = new Vector3(scale, scale,scale);
        Show();
    }

    public void EnemyDamage(int damage, Color color) {
        this.EnemyDamage(damage, 1.1f, color);
    }

    void OnPoolCreate() {
        if (_defaultScale == Vector3.zero)
            _defaultScale = this.transform.localScale;
        else
            this.transform.localScale = _defaultScale;
    }

    public void OnInstantiate(GameObjectPool pool) {
        _pool = pool;
    }

    void Show() {
        float ramX = UnityEngine.Random.Range(-0.5f, 0.5f);
        float ramY = UnityEngine.Random.Range(-0.5f, 0.5f);
        // Random offsets of up to 0.5 on x and y spread repeated hits apart.
        this.transform.AddLocalPosition(ramX, ramY, 0);

        float time = 0.2f;
        this.transform.localScale = Vector3.one * 2.4f;
        LeanTween.scale(this.gameObject, _targetScale, time);


        // Both captures read the same label colour, so the two lerp lines write one value.
        Color colorTop = _Label.color;
        Color outlineColor = _Label.color;

        LeanTween.value(this.gameObject, (val) => {
            _Label.color = Color.Lerp(Color.white, colorTop, val);
            _Label.color = Color.Lerp(Color.white, outlineColor, val);
        }, 0f, 1.0f, time);

        // 0.5 s after Show, the label moves up 0.5 units and its alpha falls from 1 to 0 over 0.2
        // s, then Remove returns it to the pool.
        LeanTween.delayedCall(0.5f, () => {
            time = 0.2f;
            Vector3 localPos = this.transform.localPosition;
            LeanTween.moveLocalY(this.gameObject, localPos.y + 0.5f, time);

            LeanTween.value(this.gameObject, (val) => {
                Color color = _Label.color;
                _Label.color = new Color(color.r, color.g, color.b, val);
            }, 1f, 0f, time).setOnComplete(() => {
                Remove();
            });
        });
    }
}
