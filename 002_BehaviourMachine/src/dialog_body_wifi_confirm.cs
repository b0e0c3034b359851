/*
 * Wi-Fi confirmation body that closes on a timer or on skip. The isClosed flag stops the dialog
 * from being closed twice.
 */
using UnityEngine;

public class dialog_body_wifi_confirm : UIParts2 {

	private bool isClosed;

	public dialog_body_wifi_confirm() {
	}

	//-------------------------------------------------------
	public void SetAutoCloseTime( float time ) {
		CoroutineExtensions.WaitThenCallbackRoutine( SingletonExecInEditNoUpdate<GameCoreRoot>.instance, time, () => {
			// If OnSkip has already closed the dialog, the timer does nothing. Otherwise the flag
			// is set and the dialog is closed by name.
			if ( isClosed ) {
				return;
			}
			isClosed = true;
			DialogManager.Close( "dialog_body_wifi_confirm" );
		} );
	}

	public void OnSkip() {
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0, false );
		// Setting the flag before closing keeps a pending auto-close timer from closing another
		// dialog later.
		isClosed = true;
		DialogManager.Close();
	}

	private void ShowValidatedDialog() {
	}
}
