/*
 * Shows a tutorial title at init. isBattle chooses between the battle title and the other title
 * layout, and both receive D_Title, progress and position unchanged.
 */
using UnityEngine;

public class TutorialCommand_SetTitle : TutorialCommandCompornent
{
	public TUTORIAL_PANEL_POSITIONTYPE type;
	public Vector2 position;
	public bool isBattle = false;
	public int messageId;
	public string D_Title;
	public string progress;

	public override bool OnInit(){
		if(isBattle){
			SingletonMonoBehaviour<Panel_Tutorial>.instance.SetBattleTitle(type, position, D_Title, progress);
		}else{
			SingletonMonoBehaviour<Panel_Tutorial>.instance.SetOtherTitle(type, position, D_Title, progress);
		}
		return true;
	}

	public override bool OnRun()
	{
		return true;
	}


	public override void OnFinish(){
		base.OnFinish();
	}
}
