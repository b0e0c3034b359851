/*
 * Declares two UIBody subtypes for material composition screens. The execute body exposes
 * OpenInvest, OpenRepair and OpenBuy as public entry points and passes awake straight to its base.
 */
using UnityEngine;



//============================================================
#region 強化ボディ

public class Body_Material_Composition : UIBody
{
	public Body_Material_Composition()
	{
		
	}
}
#endregion 
//============================================================

//============================================================
public class Body_Material_Composition_Execute : UIBody
{
	public Body_Material_Composition_Execute()
	{

	}

	protected override void AwakeRun()
	{
		base.AwakeRun();
	}

	public void OpenInvest()
	{
	}

	public void OpenRepair()
	{
	}

	public void OpenBuy()
	{
	}
}
//============================================================
