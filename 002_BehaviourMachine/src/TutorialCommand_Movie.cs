/*
 * Offers the player a tutorial movie through a yes/no dialog, downloads the file into the
 * temporary cache, plays it full screen and then asks whether to replay it or move on. OnInit
 * opens the first dialog, and its "yes" callback starts DownloadMovie. The coroutines and dialog
 * callbacks talk to OnRun only through the five flags below. OnRun polls those flags on each call
 * to retry a download, start playback, open the replay dialog or finish. When it finishes, OnRun
 * deletes a downloaded file from the cache before returning true.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;

public class TutorialCommand_Movie : TutorialCommandCompornent
{
    public string FileName;
    public bool DialogMessage1 = false;
    public bool DialogMessage2 = false;

    /// <summary>
    /// Set by DownloadMovie on a successful write; gates playback in OnRun and the deletion of the
    /// cached file at the end.
    /// </summary>
    bool IsDownloadFile = false;
    /// <summary>
    /// Set after playback, or when the player backs out of the error dialog; while IsReplayDialogOn
    /// is false it makes OnRun open the replay dialog.
    /// </summary>
    bool IsMoviePlayEnd = false;
    /// <summary>
    /// Keeps OnRun from opening the replay dialog again on later calls while one is already
    /// pending.
    /// </summary>
    bool IsReplayDialogOn = false;
    /// <summary>
    /// Raised by the error dialog's retry button or by a replay request with no file on disk; OnRun
    /// consumes it by starting a new download.
    /// </summary>
    bool IsLoadRetry = false;
    /// <summary>
    /// Set by "no" on the first dialog or "next" on the replay dialog; OnRun returns true once it
    /// is set.
    /// </summary>
    bool IsEnd = false;

    /// <summary>
    /// All flags are reset first so a reused component starts again from the offer dialog;
    /// returning false keeps completion on OnRun's polling.
    /// </summary>
    public override bool OnInit()
    {
        // ダウンロード状態を変更
        IsDownloadFile = false;
        IsMoviePlayEnd = false;
        IsReplayDialogOn = false;
        IsLoadRetry = false;
        IsEnd = false;

        // The three branches differ only in the dialog title, and DialogMessage1 wins when both
        // flags are set; in each one, "yes" starts the download and "no" ends the command without
        // any download.
        if (DialogMessage1)
        {
            DialogManager.OpenDialogTwoButton(
            "基本操作",
            "説明ムービーを再生しますか？",
            "はい",
            "いいえ",
            () => {
                SoundManager.instance.PlaySE(1, 1);

                DialogManager.Close();
                StartCoroutine(DownloadMovie(FileName));
            },
            () => {
                SoundManager.instance.PlaySE(1, 2);

                DialogManager.Close();
                IsEnd = true;
            });
        }
        else if (DialogMessage2)
        {
            DialogManager.OpenDialogTwoButton(
            "二つの武器をつかった連撃",
            "説明ムービーを再生しますか？",
            "はい",
            "いいえ",
            () => {
                SoundManager.instance.PlaySE(1, 1);

                DialogManager.Close();
                StartCoroutine(DownloadMovie(FileName));
            },
            () => {
                SoundManager.instance.PlaySE(1, 2);

                DialogManager.Close();
                IsEnd = true;
            });
        }
        else
        {
            DialogManager.OpenDialogTwoButton(
            "ムービーの再生",
            "説明ムービーを再生しますか？",
            "はい",
            "いいえ",
            () => {
                SoundManager.instance.PlaySE(1, 1);

                DialogManager.Close();
                StartCoroutine(DownloadMovie(FileName));
            },
            () => {
                SoundManager.instance.PlaySE(1, 2);

                DialogManager.Close();
                IsEnd = true;
            });
        }
        return false;
    }

    public override bool OnRun()
    {
        string video_dir = null;
        string video_path = null;

        // Built from the same cache directory and FileName that DownloadMovie writes to, so the
        // delete below removes exactly the downloaded movie.
        video_dir = Application.temporaryCachePath;
        video_path = video_dir + "/" + FileName;

        // The flag is cleared right after starting the download so one request starts one
        // download; clearing IsReplayDialogOn lets the replay dialog open again after the next
        // playback or failure.
        if (IsLoadRetry)
        {
            StartCoroutine(DownloadMovie(FileName));
            IsLoadRetry = false;
            IsReplayDialogOn = false;
        }

        // PlayMovie sets IsMoviePlayEnd before its first yield, so this branch runs on a single
        // call per playback and the replay branch takes over on the next call.
        if (IsDownloadFile && IsMoviePlayEnd == false)
        {
            // ダウンロードしたファイルを表示
            StartCoroutine(PlayMovie());
            IsReplayDialogOn = false;
        }
        // ムービーの再生
        else if (IsMoviePlayEnd == true && IsReplayDialogOn == false)
        {
            // The dialog opens after one second, and IsReplayDialogOn is set right away so calls
            // during that wait queue no extra dialogs. Example: after a failed download and
            // "back", IsDownloadFile is false; choosing "play" clears IsMoviePlayEnd a second
            // later and sets IsLoadRetry, so the next OnRun downloads before playing.
            this.WaitThenCallbackRoutine(1.0f, () =>
            {
                DialogManager.OpenDialogTwoButton(
                "ムービーの再生",
                "もう一度ムービーを再生しますか？",
                "次に進む",
                "再生する",
                () => {

                    SoundManager.instance.PlaySE(1, 1);

                    DialogManager.Close();
                    // 次のコマンドに進む
                    IsEnd = true;
                },
                () => {

                    SoundManager.instance.PlaySE(1, 2);

                    DialogManager.Close();
                    this.WaitThenCallbackRoutine(1.0f, () =>
                    {
                        // ファイルが無かったらDLする
                        IsMoviePlayEnd = false;

                        if (IsDownloadFile == false)
                        {
                            IsLoadRetry = true;
                        }
                    });
                });
            });
            IsReplayDialogOn = true;
        }

        // The cached movie is deleted only when a download succeeded, so declining at the first
        // dialog touches no file.
        if (IsEnd == true)
        {
            if (IsDownloadFile == true)
            {
                File.Delete(video_path);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// コマンドの終了処理
    /// </summary>
    public override void OnFinish()
    {
        base.OnFinish();
    }

    /// <summary>
    /// Fetches BundlePackageURL + "/BundlePackage/Movie/" + movieFile and stores the bytes under
    /// the same name in the temporary cache. On error it leaves IsDownloadFile false and opens a
    /// dialog: retry sets IsLoadRetry, and the other two callbacks set IsMoviePlayEnd so that OnRun
    /// moves on to the replay dialog.
    /// </summary>
    IEnumerator DownloadMovie(string movieFile)
    {
        String movie_url = null;
        String save_dir = null;
        String save_path = null;

        movie_url = AssetBundleDef.BundlePackageURL + "/BundlePackage/Movie/" + movieFile;

        // ムービーファイルのDL
        using (WWW www = new WWW(movie_url))
        {
            // Suspends until the request completes; error and bytes are only read after this.
            yield return www;

            if (www.error != null)
            {

                DialogManager.OpenDialog(
                "通信エラー",
                "通信エラーが発生しました。\n\n電波の良い所で再度お試しください。",
                "リトライ",
                "戻る",
                () => {

                    SoundManager.instance.PlaySE(1, 1);

                    DialogManager.Close();
                    IsLoadRetry = true;
                },
                () => {

                    SoundManager.instance.PlaySE(1, 2);

                    DialogManager.Close();
                    IsMoviePlayEnd = true;
                }, () => {
                    SoundManager.instance.PlaySE(1, 2);

                    DialogManager.Close();
                    IsMoviePlayEnd = true;
                });
            }
            else
            {
                save_dir = Application.temporaryCachePath;
                save_path = save_dir + "/" + movieFile;
                // WriteAllBytes replaces any earlier file of the same name, so a retried or
                // repeated download overwrites the previous copy.
                File.WriteAllBytes(save_path, www.bytes);

                // ダウンロード状態を変更
                IsDownloadFile = true;
            }

            www.Dispose();
        }
    }

    /// <summary>
    /// ダウンロードしたムービー再生
    /// </summary>
    /// <returns></returns>
    IEnumerator PlayMovie()
    {
        String video_dir = null;
        String video_path = null;

        video_dir = Application.temporaryCachePath;
        video_path = video_dir + "/" + FileName;


        // ムービー再生
        bool ret = false;
        // Handheld.PlayFullScreenMovie is Unity's handheld full-screen player, letterboxed on
        // black with full controls; IsMoviePlayEnd is set right after the call returns.
        ret = Handheld.PlayFullScreenMovie(video_path, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);

        IsMoviePlayEnd = true;

        //						ムービー終了後は、ループして再度再生するかを確認するダイアログ表示
        yield return true;
    }
}
