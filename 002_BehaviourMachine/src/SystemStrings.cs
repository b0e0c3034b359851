/*
 * Holds user-facing Japanese message texts as string constants, plus a table that maps numeric API
 * error codes to messages. GetApiError looks a code up in that table. When the code is absent, it
 * fills the generic ApiOtherError template by replacing its [code] marker with the number. Other
 * templates carry markers such as [item_name], [b_num], [a_num] or {0}, which callers must
 * substitute themselves; the shown code replaces only [code], and only in ApiOtherError.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 実装
 　SystemStrings.メソッド名
 */
public class SystemStrings {

    //0903いつも使われているはずなのでVSorNot判定でなく固定とします
    public const string OK = "OK";
    public const string Cancel = "キャンセル";

	//ダウンロードタイトル
	public const string NowDownloading = "ゲームデータダウンロード中…";
	/// <summary>
	/// Same text as NowDownloading, so the two cannot be told apart on screen.
	/// </summary>
	public const string DownloadPrefab = "ゲームデータダウンロード中…";
	public const string DownloadSound = "サウンドデータダウンロード中…";
    public const string DownloadTextrue = "画像データダウンロード中…";
    public const string DownloadEquip = "装備データダウンロード中…";
	public const string DownloadEnemy = "敵データダウンロード中…";
	public const string DownloadBG = "背景データダウンロード中…";
	public const string FileCheck = "ファイルチェック中…";

    //ダウンロードリトライ専用
    public const string DownloadRetryTitle = "リトライ";
    public const string DownloadRetryBody = "通信に失敗しました。リトライしますか？";
    public const string DownloadRetryButton = "リトライ";

    //空き容量不足
    public const string DownloadNoCapacityTitle = "空き容量が不足しています";
    public const string DownloadNoCapacityBody = "端末の記憶容量をご確認の上、\n空き容量を確保した後に再度ダウンロードをお試し下さい。";

    // 旧バージョンとの接続は切断する
    public const string DownloadNoUnMatchTitle = "アップデート";
	public const string DownloadNoUnMatch = "新しいバージョンがリリースされています。\n安定した通信環境にて、アップデートをして下さい。";

    // 接続不可能系
	public const string ConnectionFailedTitle = "通信エラー";
    public const string ConnectionFailedBody = "通信接続に失敗しました。接続状況を確認してください。";

    // 認証失敗
	public const string AuthFailedTitle = "認証失敗";
    public const string AuthFailedBody = "引き継ぎコードかパスワードが正しくありません。";

    // 引き継ぎ過度チェック
	public const string AuthFailedByInputNumTitle = "引き継ぎ上限に達しました";
    public const string AuthFailedByInputNumBody = "１日の引き継ぎ回数の上限に達しました。\n引き継ぎをしたい場合、日を改めてお試し下さい。";

    // 引き継ぎ成功
	public const string UserMigrationSuccessTitle = "引き継ぎ完了";
	public const string UserMigrationSuccessBody = "引き継ぎ処理が完了したため再起動します。";

    // 引き継ぎ入力エラー
	public const string InputErrorTitle = "入力エラー";
    /// <summary>
    /// The 8-to-32-character rule appears only as text; this class does not check input length.
    /// </summary>
    public const string InputErrorCharNumLimitBody = "８文字以上３２文字以内の英数字を入力してください。";

    //API共通エラーのフォーマット[code]はエラーコードに変換
    public const string ApiOtherError = "エラーが発生しました。\n(エラーコード:[code])";

    public const string TutorialError = "このアカウントでは現在この操作は行えません。\nタイトルに戻ります。";

    //接続障害
    public const string ConnectionErrorTitle = "通信エラー";
    public const string ConnectionErrorBody = "通信エラーが発生しました。\n\n電波の良い所で再度お試しください。";

    //接続障害時のリトライ処理
    public const string ConnectionRetryTitle = "通信エラー";
    public const string ConnectionRetryBody = "通信に失敗しました。\n電波の良い所でもう一度お試し下さい。";
    public const string ConnectionRetryYes = "リトライ";
    public const string ConnectionRetryNo = "戻る";

    //マスターデータのアップデート失敗
    public const string MasterVersionUpBody = "ゲームデータが更新されました。\nタイトル画面に戻ります。";
    public const string FailMasterUpdate = "マスターデータのダウンロードに失敗しました。";

    // メンテナンスタイトル
    public const string MaintenanceTitle = "メンテナンス";
    public const string MaintenanceTitleClose = "サービス終了のお知らせ";

    // メンテナンス汎用本文
    public const string MaintenanceBody = "ただいまメンテナンス中です。";

    // 緊急メンテナンス
    public const string MaintenanceEmergencyBody = "現在メンテナンス中です。\nしばらく時間を置いてから、\n再度ソウルアームズをプレイして下さい。";

    // サービス終了
    public const string MaintenanceEmergencyBodyClose = "ソウルアームズはサービスを終了いたしました。\n長らくのご愛顧ありがとうございました。払戻しについては、\nタイトル画面のサポートよりお問い合わせください。";

    // フォトンアライブ失敗タイトルは共通のを使用
    public const string FailedToPhotonAliveConnect = "サーバーとの接続を維持できませんでした。\nタイトルにもどります。";

	// フォトンに接続できなかった＆切断された
	public const string DisconnectPhoton = "サーバーとの接続が切れました。";

    //　ルーム入室失敗
    public const string FailedToRoomConnect = "ルームに入ることができませんでした。\nタイトルにもどります。";

    //　フォトン切断時
    public const string FailedToConnectToPhoton = "サーバーからの応答がありません。";

    // 乱入時のバトル終了
    public const string AlreadyFinished = "乱入処理中に他プレイヤーが\nクリアした為、バトルはすでに終了しています。";
    public const string BackToMap = "共闘マップへ戻ります。";
    public const string EndOfBattle = "このバトルは終了しています";
    public const string EndOfBattleTimeOver = "乱入したバトルの制限時間が終了しています。";
    public const string EndOfBattleClear = "乱入したバトルはすでにクリアされてます。";

#region 課金系ステータスコード

    //補充画面系メッセージ
    public const string PaymentFailed_Title = "購入機能停止中";
    public const string PaymentComplete = "[item_name]を購入しました。\n（所持数\u3000[b_num] → [a_num]）";
    /// <summary>
    /// Both GetOrder texts carry a [code] marker that GetApiError does not fill, so the caller must
    /// replace it.
    /// </summary>
    public const string PaymentFailed_GetOrder = "現在、購入処理が利用できません。\n利用可能になるまでしばらく時間を置いて下さい。\n(エラーコード：[code])\n\n引き続きソウルアームズをお楽しみ下さい。";
    public const string PaymentFailed_GetOrder2 = "現在、購入処理が利用できません。\n通信環境をご確認いただくか、\n利用可能になるまでしばらく時間を置いて下さい。\n(エラーコード：[code])\n\n引き続きソウルアームズをお楽しみ下さい。";
    public const string PaymentFailed_SendOrder = "利用履歴画面やショップ画面で\n「履歴更新」ボタンをタップの上、最新の履歴をご確認下さい。\n(エラーコード:[code])";
    public const string PaymentFailed_AfterData = "購入結果処理に失敗しました。\n時間を置いてアイテムが付与されているかご確認ください。\n(エラーコード:[code])\n\n引き続きソウルアームズをお楽しみ下さい。";
    public const string PaymentFailed_Canceled = "購入をキャンセルしました。";

    public const string PaymentFailed_VerifyAge = "年齢認証に失敗しました。\n通信環境等をご確認ください。\n(エラーコード:[code])\n\n引き続きソウルアームズをお楽しみ下さい。";
    public const string PaymentFailed_GetTransaction = "コアストーン履歴の取得に失敗しました。\n通信環境等をご確認ください。\n(エラーコード:[code])\n\n引き続きソウルアームズをお楽しみ下さい。";
    /// <summary>
    /// Unlike most failure texts around them, these two carry no [code] marker.
    /// </summary>
    public const string PaymentFailed_RecoverTransaction = "購入履歴の更新に失敗しました。\n再度更新していただくか、\n「その他」メニューの「お問い合わせ」より\nサポートまでお問い合わせください。";
    public const string PaymentComplete_RecoverTransaction = "解決しない場合、\n「その他」メニューの「お問い合わせ」より\nサポートまでお問い合わせ下さい。";

#endregion

    // ソーシャルログインのつねはおかしい
    public const string SocialLoginFailedTitle = "Google Playにログインしていません";
    public const string SocialLoginFailedBody = "アカウント情報をご確認の上、再度ログインして下さい。";

    // initから@ブンとり失敗クロスデバイス時
    public const string InitAllErrorTitle = "認証エラー";
    public const string InitAllConnectionStartFailed = "通信に失敗しました。電波状態の良い場所で起動し直してください。改善しない場合はサポートにお問い合わせください。";
    public const string InitAllConnectionFailed = "IDの取得に失敗しました。\n通信環境等をご確認ください。\n改善しない場合はアカウントが利用停止されている可能性があります。\nサポートにお問い合わせください。";
    public const string InitAllAccountChanged = "プレイデータが別の端末に引き継がれています。\n本端末でゲームをプレイしたい場合、\n再インストールした上で最初からスタートして下さい。";
    public const string InitAllAccountBang = "このアカウントは停止されています。";
    // タップについ対する警告
    public const string NoTouchTitle = "注意";
    /// <summary>
    /// The 15-minute figure is part of the text only; no timeout is defined in this class.
    /// </summary>
    public const string NoTouchBody = "15分間ゲーム操作が無かった為、\nゲームアプリとの通信を切断しました。\n\nタイトル画面に戻ります。";

	// androidのキーボードを出したら出すテキスト
	public const string InputBody = "タップでコメント入力できます。";

#region 時間系表記

    /// <summary>
    /// Four fixed labels numbered 0 to 3; choosing one for a user is left to callers.
    /// </summary>
    public const string AgeGroup0 = "未登録・・・5,000円/月";
    public const string AgeGroup1 = "15歳以下・・・5,000円/月";
    public const string AgeGroup2 = "16〜19歳・・・10,000円/月";
    public const string AgeGroup3 = "20歳以上・・・100,000円/月";

    public const string NoLimitBody = "回数無制限";
    /// <summary>
    /// Uses a {0} composite-format slot rather than a bracket marker, so it needs string.Format;
    /// for example, string.Format(LimitTimes, 3) gives あと3回.
    /// </summary>
    public const string LimitTimes = "あと{0}回";

#endregion


    //API系ステータスコードメッセージ

    public static string GetApiError(int error_code)
    {
        // A known code returns its table text as is, with no number attached.
        if (ApiErrorMessageList.ContainsKey(error_code))
        {
            return ApiErrorMessageList[error_code];
        }
        else
        {
            // Unknown codes fall back to the template. For example, 5000000 gives エラーが発生しました。
            // followed by (エラーコード:5000000) on a new line.
            return ApiOtherError.Replace("[code]",error_code.ToString());
        }
    }

    /// <summary>
    /// Keys are unique and unsorted; adding a duplicate key makes the collection initializer throw
    /// when the class is first initialized. Some codes share text: 4190601 and 4190602 do, and so
    /// do 4190200, 4190600 and 4190700. The dictionary is public and mutable, so entries added at
    /// run time are seen by GetApiError.
    /// </summary>
    public static Dictionary<int, string> ApiErrorMessageList = new Dictionary<int, string>(){
            {4150101, "このガチャは開催されていません。"},
            {4150102, "このガチャはチケットで引けません。"},
            {4150103, "このガチャはチケットでしか引けません。"},
            {4150104, "所持数が不足しています。"},
            {4230101, "名前に空白はつかえません。"},
            {4150105, "実行可能回数を超えています。"},
            {4190200, "処理に失敗しました。"},
            {4190201, "現在の曜日は違います。"},
            {4190202, "このクエストの開放条件を満たしていません。"},
            {4190203, "該当アイテムはクエストに携行できません。"},
            {4190204, "アイテムを所有していません。"},
            {4190600, "処理に失敗しました。"},
            {4190601, "開催時間外です。\n既に終了している為、出撃できません。"},
            {4190602, "開催時間外です。\n既に終了している為、出撃できません。"},
            {4190700, "処理に失敗しました。" },
            {4190701, "ミッションクエストのプレイ条件を満たしていません。\n条件を再確認して下さい。"},
            {4190702, "武器種類条件に合致しませんでした。"},
            {4190703, "装備属性条件に合致しませんでした。"},
            {4190704, "装備コスト条件に合致しませんでした。"},
            {4190805, "クエスト時間制限条件に合致しませんでした。"},
            {4190806, "ヒット回数条件に合致しませんでした。"},
            {4190807, "ダメージ回数条件に合致しませんでした。"},
            {4190808, "エネミー討伐条件に合致しませんでした。"},
            {4190900, "抵抗力回復に失敗しました。"},
            {4190901, "抵抗力消費量が超えています。"},
    };

}
