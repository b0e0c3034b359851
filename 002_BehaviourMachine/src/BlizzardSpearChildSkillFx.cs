/*
 * Flies one detached spear out from the player. On enable it picks a random angle and starts 15%
 * of the way toward a point 10 units out along that angle, raised 2 units. It then tweens to that
 * point in 0.6 s and hides itself, and disabling it reattaches it and cancels the tween.
 */
using UnityEngine;

public class BlizzardSpearChildSkillFx : BaseSkillFx
{
    Transform _DefaultParent;

    protected override void Awake()
    {
        base.Awake();
        // Saved here because OnEnable clears the parent.
        _DefaultParent = transform.parent;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        transform.parent = null;
        Vector3 charaPos = _Player.transform.position;

        float rotation = 0;
        // The int overload of Range excludes 9, so only the values 5 to 8 choose the +x cone: 4
        // chances in 9.
        if(Random.Range(0,9) >= 5)
        {
            rotation = Random.Range(-45f, 45f);
        }
        else
        {
            rotation = Random.Range(135f, 225f);
        }
        transform.rotation = Quaternion.Euler(0, 0, rotation);
        float angle = rotation * Mathf.Deg2Rad;
        float newX = Mathf.Cos(angle) * 10 + charaPos.x;
        float newD = Mathf.Sin(angle) * 10 + charaPos.y;
        Vector3 newPos = new Vector3(newX, newD, newD);
        transform.position = Vector3.Lerp(charaPos, newPos, 0.15f) + new Vector3(0, 2, 0);
        LeanTween.move(gameObject, new Vector3(newX, newD, newD), 0.6f).setEase(LeanTweenType.easeInCubic).setOnComplete(delegate
        {
            gameObject.SetActive(false);
        });
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        transform.parent = _DefaultParent;
        LeanTween.cancel(this.gameObject);
    }
}
