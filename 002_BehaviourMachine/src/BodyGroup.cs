/*
 * Body collision group named with the "body_group" prefix and backed by a required BodyGroupParam.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(BodyGroupParam))]
public class BodyGroup : BattleCollisionGroup {
	public BodyGroupParam _BodyGroupParam;
	
	protected override void StartBoth()
	{
		_BodyGroupParam = GetComponent<BodyGroupParam>();
	}

    protected override void UpdateEdit()
    {
    	_BaseName = "body_group";
        base.UpdateEdit();
    }
	
	/// <summary>
	/// Returns a new list copied from the manager's current Body list, so callers cannot alter the
	/// manager's list.
	/// </summary>
	public override List<BattleCollision> GetManagerBattleCollisionList ()
	{
		List<BattleCollision> arr = new List<BattleCollision>();
		for(int i=0;i<manager._BodyListCur.Count;i++){
			arr.Add(manager._BodyListCur[i]);
		}
		return arr;
	}
}
