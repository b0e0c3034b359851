using UnityEngine;

public class MinotaurBullet : EnemyBullet
{
    public GameObject Minotaur;

    protected override void OnEnable()
    {
        if (Minotaur == null)
        {
            return;
        }
        base.OnEnable();
        // There is effectively no timeout. The bullet ends when the Minotaur object is inactive.
        _stay_time = 999f;
    }

    public override void Update()
    {
        base.Update();
        if (!Minotaur.activeSelf)
        {
            EndBullet();
        }
    }
}
