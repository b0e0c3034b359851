using UnityEngine;

/// <summary>
/// Removes the guide elements chosen by its flags from the tutorial panel at init. Each flag is
/// checked independently, so any combination can be cleared in one step, and with every flag false
/// nothing changes.
/// </summary>
public class TutorialCommand_UnsetGuide : TutorialCommandCompornent
{
	public bool title;
	public bool arrow;
	public bool text;
	public bool area;
	public bool pointer;
	public bool frame;
	public bool header;
	public bool goNext;
	public override bool OnInit()
	{
		// The checks are independent, so clearing title alone leaves the arrow, text, area and
		// other elements on screen.
		if(title){  SingletonMonoBehaviour<Panel_Tutorial>.instance.UnSetTitle();}
		if(arrow){  SingletonMonoBehaviour<Panel_Tutorial>.instance.UnSetGuideArrow();}
		if(text){   SingletonMonoBehaviour<Panel_Tutorial>.instance.UnSetGuideText();}
		if(area){   SingletonMonoBehaviour<Panel_Tutorial>.instance.UnSetGuideArea();}
		if(pointer){SingletonMonoBehaviour<Panel_Tutorial>.instance.UnSetGuidePointer();}
		if(frame){	SingletonMonoBehaviour<Panel_Tutorial>.instance.UnSetGuideFrame();}
		if(header){	SingletonMonoBehaviour<Panel_Tutorial>.instance.UnSetGuideHeader();}
		if(goNext){	SingletonMonoBehaviour<Panel_Tutorial>.instance.UnSetGuideGoNext();}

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
