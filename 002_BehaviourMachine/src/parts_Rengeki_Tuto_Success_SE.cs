/*
 * Plays a sound effect every time this object is enabled.
 */
using UnityEngine;

public class parts_Rengeki_Tuto_Success_SE : MonoBehaviour
{
	
	private void OnEnable()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 0x10, 0f, false, -1, 0.05f);
	}
}
