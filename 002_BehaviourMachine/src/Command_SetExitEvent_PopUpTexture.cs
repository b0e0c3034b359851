/*
 * Finishes at once after adding a handler to ScenarioSceneManager.ExitEventAction. When the exit
 * event fires, the handler closes the chat UI if it exists and opens a texture popup from category
 * and path with a sound-effect callback. It then rebuilds the current movable area from the
 * background's collider.
 */
using UnityEngine;

public class Command_SetExitEvent_PopUpTexture : CommandCompornent
{
	public string category;
	public string path;
	
	/// <summary>
	/// コマンド開始時処理関数
	/// </summary>
	public override bool OnInit()
	{
		// The handler is added with +=, so each run of this command adds one more handler.
		ScenarioSceneManager.ExitEventAction += () =>
		{
			if (parts_chat_new_ui.instance)
			{
				parts_chat_new_ui.instance.SetDeepClose();
			}
			DialogManager.OpenPopUpImage(typeof(Texture), category, path, () => SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2));

			BoxCollider2D collider = SingletonExecInEdit<BackgroundManager>.instance._CurrentBgInfo._MovableAreaCollider;
			// The Bounds centre comes from the collider offset and its size from the collider
			// size.
			BackgroundInfo._CurMovableArea =
				new Bounds(collider.offset, collider.size);
		};
		return true;
	}
	
}
