/*
 * Fires one detached shot from its parent's position. On enable it moves 5 units along the
 * player's _direction over 0.5 s and swaps the bullet for the finish object. 0.5 s later it hides
 * that, reattaches and deactivates itself.
 */
using UnityEngine;

public class SonicBoomChildSkillFx : BaseSkillFx
{
    public GameObject _BulletObj;
    public GameObject _FinishObj;

    Transform _DefaultParent;

    protected override void Awake()
    {
        base.Awake();
        _DefaultParent = transform.parent;
        _BulletObj.SetActive(false);
        _FinishObj.SetActive(false);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        transform.parent = null;
        transform.position = _DefaultParent.position;
        _BulletObj.SetActive(true);
        // For example, x 2 with _direction -1 gives a target x of -3.
        float targetX = transform.position.x +  (5 * _Player._direction);
        LeanTween.moveX(gameObject, targetX, 0.5f).setOnComplete(()=>
        {
            _BulletObj.gameObject.SetActive(false);
            _FinishObj.SetActive(true);
            LeanTween.delayedCall(0.5f, () =>
            {
                _FinishObj.gameObject.SetActive(false);
                transform.parent = _DefaultParent;
                gameObject.SetActive(false);
            });
        });
    }
}
