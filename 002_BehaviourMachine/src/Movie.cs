/*
 * Starts a full-screen handheld movie in Start, and the coroutine runs the finish handling on the
 * next frame after the play call. Finishing invokes and clears the static OnFinish when one is
 * set, and otherwise loads TitleScene.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class Movie : MonoBehaviour {

	public GUITexture _GUITexture;

	[System.NonSerialized]
	public FullScreenMovieControlMode controlMode = FullScreenMovieControlMode.Hidden;

	public string  path;

	/// <summary>
	/// ムービー再生後のコールバック
	/// </summary>
	public static System.Action OnFinish=null;

	// Use this for initialization
	void Start () {

		StartCoroutine( PlayMovie( path ) );


	}

	IEnumerator PlayMovie( string videoPath ) {
		Handheld.PlayFullScreenMovie( videoPath, Color.black, controlMode , FullScreenMovieScalingMode.AspectFit);

		yield return true;
		OnClickSkip();
	}

	///
	/// OnClickSkip
	/// ユーザーが動画のスキップを選択したら発行
	///
	public void OnClickSkip(){
		if( OnFinish!=null ){
			OnFinish();
			// Clearing makes the callback one-shot, so a second finish loads TitleScene instead.
			OnFinish=null;
		}
		else{
			Application.LoadLevel("TitleScene");
		}
    }



}
