/// <summary>
/// 敵キャラクターのイベント制御
/// 1階層目のステートから呼び出される
/// </summary>
public class PillbugEvents : MonsterEvents
{
    public int oneMoreRun = 0;
    private int RunCount = 0;
    /// <summary>
    /// Maximum HP captured on enable; Update compares the current HP against it.
    /// </summary>
    private float MAX_HP;
    public bool HPRage = false;
    protected override void OnEnable()
    {
        base.OnEnable();
        MAX_HP = _EnemyCharacter.HpMax;
        oneMoreRun = 0;
        RunCount = 0;
        HPRage = false;
        _InOutEffect.useVanishEffect = true;
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        oneMoreRun = 0;
        RunCount = 0;
        HPRage = false;
    }
    protected override void Update()
    {
        // The truncated ratio of max to current HP sets the extra run loops. At 1000 max and 300
        // current, the ratio 3.33 truncates to 3 and gives one extra run. At a quarter HP or less
        // there are two, and at a tenth or less rage is set. Update only raises these values;
        // OnEnable and OnDisable reset them.
        if((int)(MAX_HP / _EnemyCharacter.Hp) >= 2)
        {
            oneMoreRun = 1;
        }
        if ((int)(MAX_HP / _EnemyCharacter.Hp) >= 4)
        {
            oneMoreRun = 2;
        }
        if((int)(MAX_HP / _EnemyCharacter.Hp) >= 10)
        {
            HPRage = true;
        }
    }

    public void GuardStart()
    {
        // Defense multiplier of 10 while guarding; GuardEnd restores 1.
        _EnemyCharacter._BattleParamMul.def = 10f;
    }
    public void GuardEnd()
    {
        _EnemyCharacter._BattleParamMul.def = 1f;
    }

    public void Atk1End()
    {
        RunCount = 0;
    }
    /// <summary>
    /// Lets the run loop oneMoreRun extra times: with 2 it returns true, true, then false, and
    /// restarts the count.
    /// </summary>
    public bool Atk1LoopCheck()
    {
        if(oneMoreRun > RunCount)
        {
            RunCount += 1;
            return true;
        }
        RunCount = 0;
        return false;
    }

    public void OnBomb()
    {
        _EnemyCharacter.Hp = 0;
        _EnemyCharacter._isDead = true;
        // The bomb death skips the vanish effect; OnEnable turns it back on for the next life.
        _InOutEffect.useVanishEffect = false;
        _EnemyCharacter.GoDeath();
        StartCoroutine(BombDie());
    }
    System.Collections.IEnumerator BombDie()
    {
        yield return new UnityEngine.WaitForSeconds(0);
        _EnemyCharacter.StopBadStatusAll();
        SingletonMonoBehaviour<EnemyManager>.instance.Death(_EnemyCharacter);
    }
    int rollupCount;
    public void ResetRollupData()
    {
        rollupCount = 0;
    }
    public void RollupSelector()
    {
        if (PhotonNetwork.isMasterClient)
        {
            // Once rollupCount passes 4, the selector stops rolling and sends its exit event until
            // ResetRollupData runs. Before that, rolls of 0 to 92, which is 93 in 100, keep the
            // current state running.
            if (rollupCount > 4)
            {
                _fsm.enabledState.SendEvent(-497158117);
            }
            else
            {
                rollupCount++;
                int roll = UnityEngine.Random.Range(0, 100);
                if (roll <= 92)
                {
                    _fsm.enabledState.enabled = true;
                }
                else
                {
                    _fsm.enabledState.SendEvent(-438573369);
                }
            }
        }
    }
}
