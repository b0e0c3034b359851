/*
 * Drops one detached lance near the player: on enable it picks an x within 5 units of the player
 * and a y between -8 and 0, then hides itself after 1 s; disabling reattaches it.
 */
using UnityEngine;

public class DevilLanceChildSkillFx : BaseSkillFx
{
    Transform _DefaultParent;

    protected override void Awake()
    {
        base.Awake();
        _DefaultParent = transform.parent;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        transform.parent = null;
        transform.rotation = Quaternion.Euler(0, 0, 0);
        Vector3 charaPos = _Player.transform.position;
        float randomX = Random.Range(-5 + charaPos.x, 5 + charaPos.x);
        float randomY = Random.Range(-8, 0f);
		// With no parent this local position is world space, and y is not offset by the player.
		transform.localPosition = new Vector3(randomX, randomY, randomY);
        LeanTween.delayedCall(1f, () =>
        {
            gameObject.SetActive(false);
        });
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        transform.parent = _DefaultParent;
    }
}
