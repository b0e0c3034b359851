/*
 * Plays a sound effect each time the object is enabled, except the very first enable.
 */
using UnityEngine;

public class parts_Rangeki_Tuto_Miss_SE : MonoBehaviour
{
	private bool firstEnableFlag;

	
	private void OnEnable()
	{
		if (!this.firstEnableFlag)
		{
			this.firstEnableFlag = true;
			return;
		}
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 0x11, 0f, false, -1, 0.05f);
	}
}
