/*
 * Downloads a movie by file name into a Movie folder under the temporary cache, plays it full
 * screen, then deletes the file and the folder. OnInit starts the download coroutine. OnRun polls
 * two flags each frame: once the file is saved it starts playback, and once playback has ended it
 * cleans up and finishes. A download error sets the end flag directly, so playback is skipped.
 */
using UnityEngine;
using System.Collections;

public class Command_Movie : CommandCompornent
{
	public string FileName;
	private bool IsDownloadFile;
	private bool IsMoviePlayEnd;
	
	public override bool OnInit ()
	{
		IsDownloadFile = false;
		IsMoviePlayEnd = false;
		// The command stays active until the download coroutine sets IsDownloadFile, or until
		// a download error marks the command as ended.
		StartCoroutine(DownloadMovie(FileName));
		return false;
	}
	
	public override bool OnRun ()
	{
		string save_dir = null;
		string save_path = null;
		//保存ディレクトリを設定
		save_dir    = Application.temporaryCachePath + "/Movie/";
		//保存ディレクトリパス
		save_path    = save_dir + FileName;
		
		// StartCoroutine runs PlayMovie up to its first yield straight away, and IsMoviePlayEnd is
		// set before that yield, so the next call takes the cleanup branch instead of playing
		// again.
		if(IsDownloadFile && !IsMoviePlayEnd)
		{
			StartCoroutine(PlayMovie());
		}
		else if(IsMoviePlayEnd)
		{
			if (System.IO.Directory.Exists(save_dir))
			{
				//ファイルを削除
				System.IO.File.Delete(save_path);
				//指定されたパスの Directory 型オブジェクトを削除
				System.IO.Directory.Delete(save_dir);
			}
			return true;
		}
		return false;
	}
	
	public override void OnFinish ()
	{
		base.OnFinish ();
	}
	
	
	
	IEnumerator DownloadMovie(string movieFile)
	{
		string movie_url        = null;
		string save_dir        = null;
		string save_path        = null;
		
		//ダウンロードしたい動画ファイルのURL
		movie_url = "http://dev10.movies.example/BundlePackage/Movie/"+movieFile;
		//ダウンロード開始
		using (WWW www = new WWW(movie_url))
		{
			yield return www;
			if (www.error != null) 
			{
				Debug.LogError("WWW download had an error:" + www.error);
				IsMoviePlayEnd = true;
				yield break;
			}
			
			//保存ディレクトリを設定
			save_dir    = Application.temporaryCachePath + "/Movie/";
			//保存ディレクトリパス
			save_path    = save_dir + movieFile;
			//動画格納フォルダがなければ作成
			System.IO.Directory.CreateDirectory(save_dir);
			//ダウンロードデータを書き出し
			System.IO.File.WriteAllBytes(save_path, www.bytes);
			
			
			www.Dispose();
			
			IsDownloadFile = true;
		}
	}
	
	IEnumerator PlayMovie()
	{
		string video_dir        = null;
		string video_path        = null;
		//保存ディレクトリを設定
		video_dir    = Application.temporaryCachePath + "/Movie/";
		//保存ディレクトリパス
		video_path    = video_dir + FileName;
		
		//再生処理
		//フルスクリーン再生
		//操作UIをすべて表示
		//背景色は黒
		bool play_movie = false;
		// The end flag is set right after this call returns.
		play_movie  = Handheld.PlayFullScreenMovie(video_path, Color.black, FullScreenMovieControlMode.Full , FullScreenMovieScalingMode.AspectFit);
		
		IsMoviePlayEnd = true;
		
		yield return true;
	}
}
