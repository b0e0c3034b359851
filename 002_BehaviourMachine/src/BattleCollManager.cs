/// <summary>
/// Runs the per-frame hit detection between weapon groups and body groups. Weapon and body groups
/// add themselves to these static lists on enable and remove themselves on disable, choosing the
/// list by side and hit type. AwakeRun empties all eight lists when play starts. Each UpdateRun
/// pairs every weapon list with the body list its type aims at and hands each pair to HitProc,
/// which tests every weapon against every body and calls the weapon's OnHit on an overlap.
/// </summary>
public class BattleCollManager : SingletonExecInEditNoLateUpdate<BattleCollManager>
{
	/// <summary>
	/// The six weapon lists are keyed by owner side and HitType; the two body lists hold bodies by
	/// side.
	/// </summary>
	public static System.Collections.Generic.List<WeaponCollGroup> gPlayerToEnemyList = new System.Collections.Generic.List<WeaponCollGroup>();
	public static System.Collections.Generic.List<WeaponCollGroup> gPlayerToPlayerList = new System.Collections.Generic.List<WeaponCollGroup>();
	public static System.Collections.Generic.List<WeaponCollGroup> gPlayerToPlayerAndEnemyList = new System.Collections.Generic.List<WeaponCollGroup>();
	public static System.Collections.Generic.List<WeaponCollGroup> gEnemyToPlayerList = new System.Collections.Generic.List<WeaponCollGroup>();
	public static System.Collections.Generic.List<WeaponCollGroup> gEnemyToEnemyList = new System.Collections.Generic.List<WeaponCollGroup>();
	public static System.Collections.Generic.List<WeaponCollGroup> gEnemyToPlayerAndEnemyList = new System.Collections.Generic.List<WeaponCollGroup>();
	public static System.Collections.Generic.List<BodyCollGroup> gEnemyBodyList = new System.Collections.Generic.List<BodyCollGroup>();
	public static System.Collections.Generic.List<BodyCollGroup> gPlayerBodyList = new System.Collections.Generic.List<BodyCollGroup>();

	protected override void AwakeEdit()
	{
		base.name = "BattleCollManager";
		base.transform.position = UnityEngine.Vector3.zero;
	}

	protected override void AwakeRun()
	{
		base.AwakeRun();
		// The lists are static and outlive scene objects, so entries left from an earlier run are
		// dropped here.
		gPlayerToEnemyList.Clear();
		gPlayerToPlayerList.Clear();
		gPlayerToPlayerAndEnemyList.Clear();
		gEnemyToPlayerList.Clear();
		gEnemyToEnemyList.Clear();
		gEnemyToPlayerAndEnemyList.Clear();
		gPlayerBodyList.Clear();
		gEnemyBodyList.Clear();
	}

	protected override void UpdateRun()
	{
		this.HitProc(BattleCollManager.gPlayerToEnemyList, BattleCollManager.gEnemyBodyList);
		this.HitProc(BattleCollManager.gPlayerToPlayerList, BattleCollManager.gPlayerBodyList);
		this.HitProc(BattleCollManager.gEnemyToPlayerList, BattleCollManager.gPlayerBodyList);
		this.HitProc(BattleCollManager.gEnemyToEnemyList, BattleCollManager.gEnemyBodyList);
		// Mixed-target weapons are tested against player bodies followed by enemy bodies. The
		// merged list is built only when at least one such weapon exists, so frames without them
		// allocate nothing.
		if (BattleCollManager.gPlayerToPlayerAndEnemyList.Count != 0 || BattleCollManager.gEnemyToPlayerAndEnemyList.Count != 0)
		{
			System.Collections.Generic.List<BodyCollGroup> list = new System.Collections.Generic.List<BodyCollGroup>();
			list.AddRange(BattleCollManager.gPlayerBodyList.ToArray());
			list.AddRange(BattleCollManager.gEnemyBodyList.ToArray());
			this.HitProc(BattleCollManager.gPlayerToPlayerAndEnemyList, list);
			this.HitProc(BattleCollManager.gEnemyToPlayerAndEnemyList, list);
		}
	}

	private void HitProc(System.Collections.Generic.List<WeaponCollGroup> aWeaponCollGroupList, System.Collections.Generic.List<BodyCollGroup> aBodyCollGroupList)
	{
		for (int i = 0; i < aWeaponCollGroupList.Count; i++)
		{
			WeaponCollGroup weaponCollGroup = aWeaponCollGroupList[i];
			for (int j = 0; j < aBodyCollGroupList.Count; j++)
			{
				// Bodies in the weapon's _IgnoreList are skipped before the overlap test. HitCheck
				// fails at once for a weapon with no registered HitComponent. Repeat hits on the
				// same body are filtered later, in HitComponent.OnHitInternal.
				if (!weaponCollGroup._IgnoreList.Contains(aBodyCollGroupList[j]))
				{
					BodyCollGroup bodyCollGroup = aBodyCollGroupList[j];
					if (weaponCollGroup.HitCheck(bodyCollGroup))
					{
						weaponCollGroup.OnHit(bodyCollGroup);
					}
				}
			}
		}
	}
}
