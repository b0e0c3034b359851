using UnityEngine;

public class dialog_body_wifi_confirm : UIParts2 {

	public dialog_body_wifi_confirm() {
	}

	//-------------------------------------------------------
	public void SetAutoCloseTime( float time ) {
		CoroutineExtensions.WaitThenCallbackRoutine( SingletonExecInEditNoUpdate<GameCoreRoot>.instance, time, () => {
			DialogManager.Close();
		} );
	}

	public void OnSkip() {
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0, false );
		DialogManager.Close();
	}

	private void ShowValidatedDialog() {
	}
}
