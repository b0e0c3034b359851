/*
 * A pooled floating damage number on a text mesh. The pool registers itself through OnInstantiate,
 * every enable restores the captured scale, and a PlayerDamage or EnemyDamage call sets text, top
 * colour and end scale before Show pops the number in, flashes it from white, then after half a
 * second lifts and fades it and hands it back to the pool. Tweens are cancelled on disable and
 * destroy.
 */
using UnityEngine;
using System;

public class DamageLabel : LordaVik , IPooledObject{
    public EasyFontTextMesh _TextMesh;

    private GameObjectPool _pool;

    /// <summary>
    /// Zero marks the prefab scale as not yet captured; the first enable records it and later
    /// enables restore it after the tweens have changed it.
    /// </summary>
    Vector3 _defaultScale = Vector3.zero;
    Vector3 _targetScale = Vector3.zero;

    void OnEnable() {
        this.OnPoolCreate();
    }

    public void PlayerDamage(int damage, float scale = 1.1f, Color color = default(Color)) {
        // Player hits default to red, and enemy hits to yellow.
        if (color == default(Color)) color = Color.red;
        _TextMesh.Text = damage.ToString();
        _TextMesh.FontColorTop = color;
        _targetScale = new Vector3(scale, scale, scale);
        Show();
    }

    public void PlayerDamage(int damage, Color color) {
        this.PlayerDamage(damage, 1.1f, color);
    }

    public void EnemyDamage(int damage, float scale = 1.1f, Color color = default(Color)) {
        if (color == default(Color)) color = Color.yellow;
        _TextMesh.Text = damage.ToString();
        _TextMesh.FontColorTop = color;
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
        this.transform.AddLocalPosition(ramX, ramY, 0);

        float time = 0.2f;
        // The number starts at 2.4 and shrinks to the target, 1.1 unless given, over 0.2 s.
        this.transform.localScale = Vector3.one * 2.4f;
        LeanTween.scale(this.gameObject, _targetScale, time);


        Color colorTop = _TextMesh.FontColorTop;
        Color outlineColor = _TextMesh.OutlineColor;

        LeanTween.value(this.gameObject, (val) => {
            if (this.gameObject == null) return;
            _TextMesh.FontColorTop = Color.Lerp(Color.white, colorTop, val);
            _TextMesh.OutlineColor = Color.Lerp(Color.white, outlineColor, val);
        }, 0f, 1f, time);

        // Half a second after Show it rises 0.5 units and its alpha goes from 1 to 0 over 0.2 s;
        // completion of that fade releases it to the pool.
        LeanTween.delayedCall(this.gameObject, 0.5f, () => {
            if (this.gameObject == null) return;

            time = 0.2f;
            Vector3 localPos = this.transform.localPosition;
            LeanTween.moveLocalY(this.gameObject, localPos.y + 0.5f, time);

            LeanTween.value(this.gameObject, (val) => {
                if (this.gameObject == null) return;
                Color color = _TextMesh.FontColorTop;
                _TextMesh.FontColorTop = new Color(color.r, color.g, color.b, val);
            }, 1f, 0f, time).setOnComplete(() => {
                Remove();
            });
        });
    }

    void Remove() {
        _pool.ReleaseInstance(this.gameObject, false, false);
    }

    void OnDisable() {
        LeanTween.cancel(gameObject);
    }

    void OnDestroy() {
        LeanTween.cancel(gameObject);
    }
}
