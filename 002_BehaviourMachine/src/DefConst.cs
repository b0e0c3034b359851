/*
 * Gathers game-wide limits, timeouts, storage key names, event token strings, a symbol string and
 * an int-to-int table on one class. Every member is const except AttackEventList and
 * usingJoystick, which are mutable statics shared by all callers.
 */
using System.Collections.Generic;

/// <summary>
/// Const values are copied into each calling assembly at compile time, so changing one here has no
/// effect on callers until they are rebuilt. The static fields further down are read at run time
/// instead.
/// </summary>
public class DefConst
{
    // パーティ上限人数　（ロビー開始時など動的ポート割り当てを行っている箇所以外で使用禁止）
    public const int MAX_PERTY_COUNT = 4;

    // スタン時間定数
    public const float STUN_TIME = 5.0f;

    //オフライン時間定数
    public const int OFFLINE_TIME_OUT = 5*60;

    //PING‐オーバー判定　数値は未定　プロトタイプだから計測してないっす。
    public const int PING_OVER_TIME = 10;
    public const int PING_LIMIT = 300;

    //ホストがいないときにロード画面から戻る機能を終了する
    public const int BATTLE_JOIN_LIMIT_SEC = 30;

    /// <summary>
    /// Unlike the neighbouring int limits, this one is a long, so expressions that use it are
    /// evaluated in long.
    /// </summary>
    public const long PHOTON_LOGIN_TIMEOUT = 60;

    public const int NOT_OPEN_WAVE_COUNT = 2;
    public const int PHOTON_CONNECT_PORT = 4520;


    // サウンド音量
    public const float INITIAL_SE_VOLUME = 0.75f;
    public const float INITIAL_BGM_VOLUME = 0.35f;

    //　3D空間の奥行の大きさ
    public const float DEPTH_SCALE_FACTOR = 0.5f;

    // ププルのコンボ上限数　（処理の都合上使用）
    public const int ATTACK_SEQUENCE_MAX = 3;

    // 装備タイプ文字列の定数
    public const string EQUIP_MAIN = "main";
    /// <summary>
    /// Slot names are plain strings, so default string equality against them is case-sensitive:
    /// "Main" does not match EQUIP_MAIN.
    /// </summary>
    public const string EQUIP_SUB = "sub";
    public const string EQUIP_HEAD = "head";
    public const string EQUIP_BODY = "body";

    // 各拠点の作成カウンター最大数。※ぐるぐると回ってれば足りなくなることはないのでマスターデータ側で調整するように
    public const int MAX_CITY_INSTANCE_COUNT = 9999;
    public const int MAX_MAP_INSTANCE_COUNT = 9999;
    public const int MAX_BATTLE_INSTANCE_COUNT = 9999;

    // フィールド拠点に空部屋が存在する場合での、クアッドからのリクエストまでの生存時間(秒) ※これを過ぎるとCrowdServerが新規部屋作成するので、リクエストが来ないと永遠に残る
    public const int MAX_EMPTY_ROOMTTL_CITY = 10000;
    /// <summary>
    /// 10000 seconds works out to 2 hours 46 minutes 40 seconds.
    /// </summary>
    public const int MAX_EMPTY_ROOMTTL_MAP = 10000;
    public const int MAX_EMPTY_ROOMTTL_BATTLE = 10000;

    // 部屋のデフォルトのパスワード値。マップ・バトル拠点での相性検索用。
    public const string DEFALT_ROOM_PASSWORD = "5090";

    // 装備選択可能品画面の１タブの枠数
    public const int MAX_EQUIP_COUNT = 100;

    // チャットの最大文字数
    public const int MAX_CHAT_WORD_LIMIT = 54;

    // チャットの最大保持数　（表示登録上限はUIで調整）
    public const int MAX_CHAT_ALL_LIMIT = 100;

    // チャットのAll表示用User_id
    public const int ALL_USER_ID = -2;

    // チャットの地域表示用User_id
    public const int AREA_USER_ID = -1;

    // ガチャの情報を取得する最低レベル
    public const int GACHA_INFO_LEVEL = 4;

    // チュートリアルを終了しているかチェックするストレージキー
    public const string TUTORIAL_DONE = "TUTORIAL_DONE";

    // バトルシンボルの説明メッセージのを見たかどうか
    public const string BATTLE_HELP = "BATTLE_HELP";

    public const string JOIN_BATTLE_SYMBOL_IDS = "JOIN_BATTLE_SYMBOL_IDS";

    // 訓練所での説明メッセージを見たかどうか
    public const string EXERCISEHALL_HELP = "EXERCISEHALL_HELP";

    // ランキングでの説明メッセージを見たかどうか
    public const string RANKING_HELP = "RANKING_HELP";

    // 岩での説明メッセージを見たかどうか
    public const string TOWNROCK_HELP = "TOWNROCK_HELP";

    // ミッションでの説明メッセージを見たかどうか
    public const string MISSION_HELP = "MISSION_HELP";

    // 限定クエストでの説明メッセージを見たかどうか
    public const string LIMIT_QUEST_HELP = "LIMIT_QUEST_HELP";

    // シナリオクエストでの説明メッセージを見たかどうか
    public const string SCENARIO_QUEST_HELP = "SCENARIO_QUEST_HELP";

    // アラート表示しない場合のストレージキー
    public const string ALERT_CONFIRM_OPTION = "ALERT_CONFIRM_OPTION";

    // 共闘バトル抜けないように
    public const string GAME_SERVER_CHANGE = "GAME_SERVER_CHANGE";

    //--------------------------------------
    // アジャストパラメータ
    //--------------------------------------
    // フリップON/OFF
    public const string AUTO_FLIP = "AUTO_FLIP";
    /// <summary>
    /// Default for the AUTO_FLIP setting, which is held as an int rather than a bool.
    /// </summary>
    public const int AUTO_FLIP_DEFAULT = 1;

    // 1章終了
    public const int ADJUST_1ST_CHAPTER_CLEAR_ID = 10003;
    // 2章終了
    public const int ADJUST_2ND_CHAPTER_CLEAR_ID = 11005;
    // 5章終了　※４章終了はなし
    public const int ADJUST_5TH_CHAPTER_CLEAR_ID = 14005;
    // アプリトークン
    public const string ADJUST_APP_TOKEN = "YOUR_ADJUST_APP_TOKEN";
    // 初回起動
    public const string ADJUST_TOKEN_FIRSTBOOT = "YOUR_ADJUST_EVENT_TOKEN_FIRSTBOOT";
    // １日セールは最後のキャンペーンを買った時に出すようブロック
    public const string ADJUST_TOKEN_SALE = "YOUR_ADJUST_EVENT_TOKEN_SALE";
    // チュートリアル終了
    public const string ADJUST_TOKEN_TUTORIAL_CLEAR = "YOUR_ADJUST_EVENT_TOKEN_TUTORIAL_CLEAR";
    // 1章終了
    public const string ADJUST_TOKEN_1ST_CHAPTER_CLEAR = "YOUR_ADJUST_EVENT_TOKEN_1ST_CHAPTER_CLEAR";
    // 2章終了
    public const string ADJUST_TOKEN_2ND_CHAPTER_CLEAR = "YOUR_ADJUST_EVENT_TOKEN_2ND_CHAPTER_CLEAR";
    // 5章終了　※４章終了はなし
    public const string ADJUST_TOKEN_5TH_CHAPTER_CLEAR = "YOUR_ADJUST_EVENT_TOKEN_5TH_CHAPTER_CLEAR";

    //--------------------------
    // ロビー関係
    //--------------------------

    public const string LOBI_CLIENT_ID = "YOUR_LOBI_CLIENT_ID";
	public const string LOBI_GAMETOP_ID = "YOUR_LOBI_GAME_ID";

    /// <summary>
    /// Scheme name only, with no ':' or '//' attached.
    /// </summary>
    public const string URL_SCHEME = "soularms";

    // キャラクター画面のキャラ表示単位
    public const int CHARA_SHOW_CNT = 16;

    public const string EMOJI = "❥❤ღ💛💙💜💚💔💗💓💕💖💞💘💌😄😃😊😉😍😘😚😜😝😳😁😔😌😒😞😣😢😂😭😪😥😰😅😓😩😫😨😱😠😡😤😖😆😋😷😎😵😲😈👿😐😶😇😏👲👳👮👷💂👶👦👧👨👩👴👵👱👸☭♚♔♛♕☠❧❦⁂☏☎✆➷☺☻☹✉❀✿☸✞✟✄✃✂✖☀☂💧☁☃❅❆❄♜♝♞♟♖♗♘♙♭♮♯♨☑☒∮☝☞☜☛☚✐✏✎✒✑✍☪☽☤☣✰✯✡✩✪✫✱✲✢☄❢❣⇒⇐⇑⇓⇨⇦⇧⇩⇢⇠⇡⇣↗↘↖↙⇛⇚↕↔⇕⇔↷↺↶↻↱↰↳↲↴↵↪↩⇇⇉⇈⇊⇄⇆⇅⤵⤴✨✊✌\uFE0F✋☝\uFE0F❤\uFE0F⭐\uFE0F☀\uFE0F⛅\uFE0F☁\uFE0F⚡\uFE0F☔\uFE0F❄\uFE0F⛄\uFE0F✂\uFE0F✒\uFE0F✏\uFE0F⚽\uFE0F⚾\uFE0F⛳\uFE0F☕\uFE0F⛪\uFE0F⛺\uFE0F⛵\uFE0F⚓\uFE0F✈\uFE0F⛲\uFE0F⚠\uFE0F⛽\uFE0F♨\uFE0F⬆\uFE0F⬇\uFE0F⬅\uFE0F➡\uFE0F↗\uFE0F↖\uFE0F↪\uFE0F↘\uFE0Fℹ\uFE0F↙\uFE0F⏪↔\uFE0F⏩↕\uFE0F⏫⏬◀\uFE0F⤵\uFE0F▶\uFE0F⤴\uFE0F↩\uFE0F♿\uFE0F㊙\uFE0F㊗\uFE0FⓂ\uFE0F✅✴\uFE0F⛔\uFE0F✳\uFE0F❇\uFE0F❎➿♑\uFE0F♻\uFE0F♒\uFE0F♈\uFE0F♓\uFE0F♉\uFE0F⛎♊\uFE0F♋\uFE0F♌\uFE0F♍\uFE0F♎\uFE0F♏\uFE0F♐\uFE0F❌‼\uFE0F⁉\uFE0F❗\uFE0F❓❕❔⭕\uFE0F✖\uFE0F➕➖➗\uFE0F〽\uFE0F◼\uFE0F◻\uFE0F◾\uFE0F◽\uFE0F▪\uFE0F▫\uFE0F✔\uFE0F☑\uFE0F➰〰⚫\uFE0F⚪\uFE0F⬜\uFE0F⬛\uFE0F";
 
    /// <summary>
    /// Public and empty. An instance carries no state, since every member is const or static.
    /// </summary>
    public DefConst()
    {

    }

    /// <summary>
    /// Keys run from 0 through 15 with no gaps, and indexing with any other key throws
    /// KeyNotFoundException. Because it is a public mutable static, an edit made by any caller is
    /// seen by all.
    /// </summary>
    public static Dictionary<int, int> AttackEventList = new Dictionary<int, int>(){
            {0, -181257884},
            {1, -334498039},
            {2, -1490561464},
            {3, -1220290917},
            {4, -2003186143},
            {5, -1156581570},
            {6, -147731642},
            {7, -304804685},
            {8, -143285093},
            {9, -916845560},
            {10, -1842786604},
            {11, -1974635452},
            {12, -500617176},
            {13, -1178207901},
            {14, -348565060},
            {15, -1333650317}
    };

    /// <summary>
    /// Starts as true. As a non-const static it can be changed at run time, and the new value is
    /// global.
    /// </summary>
    public static bool usingJoystick = true;
}
