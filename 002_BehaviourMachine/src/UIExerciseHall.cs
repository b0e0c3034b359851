/*
 * Pairs an empty body with a UIBodyManager screen that supplies its title, help text and the
 * "BG_ExerciseHall" texture from the "ui_bg" resources.
 */
using UnityEngine;

public class Body_ExerciseHall : UIBody
{
	public Body_ExerciseHall()
	{
		
	}
}

public class UIExerciseHall : UIBodyManager
{
	public UIExerciseHall()
	{
		
	}
	
	public override string title{get{return "道場";}}
	public override string info{get{return "使用した武器の熟練度が確認できます\nまた熟練度に応じて称号が付与されます";}}
	public override Texture bgTex{get{return SingletonMonoBehaviour<ResourceManager>.instance.getResource("ui_bg",  "BG_ExerciseHall") as Texture;}}
}
