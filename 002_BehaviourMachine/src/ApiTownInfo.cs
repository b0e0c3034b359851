/*
 * Keeps the announcement and banner data of a parsed reply and filters it by server time.
 * Assigning TownInfo.receiver also calls ReceiveCallBack, so a listener learns of new data at that
 * moment. GetAnnounce and GetMBannerList return null when no reply is stored or their array is
 * empty. Otherwise they keep only entries whose from_at to to_at window contains
 * ApiServerTime.Time.
 */
using System;
using System.Collections.Generic;
using LitJson;

[Serializable]
public class ApiTownInfo {
	public MAnnounce[]		m_announce;		// お知らせ情報
	public MBanner[]		m_banner;		// バナー情報
}

#region JSON_SCHEMA

// root
//  |--m_banner    [m] : バナー情報
//  |--m_announce  [m] : お知らせ情報

#endregion

[Serializable]
public class ApiTownInfoReceiver {
	public int           timestamp		;	// UNIX_TIMESTAMP
	public int           master_version	;	// マスターバージョン
	public int           invite_version	;	// フレンド招待用マスターバージョン
	public int           user_id		;	// ユーザID
	public ApiTownInfo   result			;   // 結果
}
#region JSON_SCHEMA

// root
//  |--timestamp      : int              : UNIX_TIMESTAMP
//  |--master_version : int              : マスターバージョン
//  |--invite_version : int              : フレンド招待用マスターバージョン
//  |--user_id        : int              : ユーザID
//  |--result
//  |  |--m_banner    : MBanner[]        : バナー情報
//  |  |  |-- 〜 See "m_banner.cs" 〜
//  |  |--m_announce  : MAnnounce[]      : お知らせ情報
//  |     |-- 〜 See "m_announce.cs" 〜

#endregion

public class TownInfo
{
	public static Action ReceiveCallBack = null;

	public static ApiTownInfoReceiver _receiver;
	/// <summary>
	/// The callback runs synchronously inside the setter on every assignment, including an
	/// assignment of null.
	/// </summary>
	public static ApiTownInfoReceiver receiver { get {return _receiver;} set {_receiver = value; if(ReceiveCallBack != null){ReceiveCallBack();}}}
	
	// お知らせのリスト取得
	static public Dictionary<int, MAnnounce> GetAnnounce()
	{
		Dictionary<int, MAnnounce> Announce = new Dictionary<int, MAnnounce>();
		int i = 0;
		if(receiver == null){
			return null;
		}else{
			//データがない場合はnullで返す
			if(receiver.result.m_announce.Length == 0){
				return null;
			}
			//開始日時と終了日時を見て、実行中のお知らせだけ設定する
			foreach(MAnnounce data in receiver.result.m_announce){
				long from_at = UnixTime.StrtoLong(data.from_at);
				long to_at = UnixTime.StrtoLong(data.to_at);
				long CurrentTime = ApiServerTime.Time;
				// Both bounds are inclusive. An entry with from_at 100 and to_at 200 is kept at
				// every time from 100 through 200.
				if(from_at <= CurrentTime && CurrentTime <= to_at){
					// Keys follow the order of the kept entries. If the middle one of three is out
					// of its window, the other two get keys 0 and 1.
					Announce[i] = data;
					i ++;	//「Announce.Count」をループカウントにしているとセットした回数とずれた場合にバグるのでわざわざカウント
				}
			}			
			// When no entry is current, this returns an empty dictionary rather than null.
			return Announce;
		}
	}

	static public List<MBanner> GetMBannerList(){
		if(receiver == null){
			return null;
		}else{
			//データがない場合はnullで返す
			if(receiver.result.m_banner.Length == 0){
				return null;
			}
			List<MBanner> list = new List<MBanner>();
			foreach(MBanner data in receiver.result.m_banner){
				long from_at = UnixTime.StrtoLong(data.from_at);
				long to_at = UnixTime.StrtoLong(data.to_at);
				long CurrentTime = ApiServerTime.Time;
				if(from_at <= CurrentTime && CurrentTime <= to_at){
					list.Add(data);
				}
			}
			// As with announcements, a list with no current banner comes back empty, not null.
			return list;
		}
	}
}
