/*
 * Wind-wave effect that detaches at the player's position and slides its head blast from local x 1
 * to _moveX over _time seconds. It triggers the head animator's next state 0.5 s before the slide
 * ends and deactivates itself when the slide completes. Deactivate cancels both tweens, restores
 * the original parent and disables the object.
 */
using UnityEngine;

public class WindWaveChildSkillFx : BaseSkillFx
{
    public Transform _HeadBlastTra;
    public Animator _HeadBlastAnim;
    public float _moveX = 20f;
    public float _time = 1.2f;

    private Transform _DefaultParent;

    protected override void Awake()
    {
        base.Awake();
        this._DefaultParent = this.transform.parent;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        this.transform.parent = null;
        this.transform.position = _Player.transform.position;
        this.transform.rotation = _Player.transform.rotation;

        this._HeadBlastTra.localPosition = new Vector3(1f, 0f, 0f);
        LeanTween.moveLocalX(this._HeadBlastTra.gameObject, _moveX, _time).setOnComplete(() =>
        {
            this.Deactivate();
        });

        // With the default _time of 1.2, the trigger fires at 0.7 s.
        LeanTween.delayedCall(this._HeadBlastTra.gameObject, _time - .5f, () =>
        {
            this._HeadBlastAnim.SetTrigger("go_next");
        });
    }

    public void Deactivate()
    {
        // Both tweens are attached to the head blast object, so one cancel stops both.
        LeanTween.cancel(this._HeadBlastTra.gameObject);
        this.transform.parent = this._DefaultParent;
        this.gameObject.SetActive(false);
    }
}
