/*
 * Reports which battle history entries are new and which changed between an earlier and a later
 * snapshot, matching entries by id. GetUpAdd indexes the earlier entries by PrimaryKey, lists
 * later entries with unknown ids as added, and passes matched pairs to GetUp. GetUp copies id and
 * stores after minus before for map_id, symbol_no, battle_id and status, returning a record when
 * any of the four differs. State lives in static collections that each GetUpAdd clears first.
 */
using System.Linq;
using System.Collections.Generic;

/**
 * ユーザークエストバトル履歴Diff
 * アップ、追加、アップ対象の現在値のリスト取得用拡張メソッドを定義します。
 */
public static class TUserQuestBattleHistoryDiff
{
	/** アップリスト */
	private static List<TUserQuestBattleHistory> gUpList = new List<TUserQuestBattleHistory>();

	/** アップ対象の現在値リスト */
	private static List<TUserQuestBattleHistory> gUpCurRefList = new List<TUserQuestBattleHistory>();

	/** 追加リスト */
	private static List<TUserQuestBattleHistory> gAddList = new List<TUserQuestBattleHistory>();

	/** 
	 * 主キー用
	 * 前段のレコードセット
	 */
	private static Dictionary<string, TUserQuestBattleHistory> gPrimaryKeyDicBefore = new Dictionary<string, TUserQuestBattleHistory>();

	/** 主キー文字列生成 */
	public static string PrimaryKey(this TUserQuestBattleHistory aThis)
	{
		// The key is id alone, so earlier entries need distinct ids.
		return  aThis.id.ToString()
		;
	}

	/**
	 * アップレコードの取得
	 * @param[in]	aBefore	前段のレコード
	 * @param[in]	aAfter	最新のレコード
	 * @param[out]	aUp		アップレコード
	 * @retval		true	アップレコードを取得した
	 * @retval		false	アップレコードを取得していない
	 */
	public static bool GetUp(TUserQuestBattleHistory aBefore, TUserQuestBattleHistory aAfter, ref TUserQuestBattleHistory aUp)
	{
		TUserQuestBattleHistory lUp = new TUserQuestBattleHistory();
		bool getup = false;
		lUp.id = aBefore.id;
		// Each field below is differenced, not copied, so an unchanged map_id reads 0 in the
		// result.
		lUp.map_id = aAfter.map_id - aBefore.map_id;
				if( !getup &&lUp.map_id != 0 ) {
					getup = true;
				}
		lUp.symbol_no = aAfter.symbol_no - aBefore.symbol_no;
				if( !getup &&lUp.symbol_no != 0 ) {
					getup = true;
				}
		lUp.battle_id = aAfter.battle_id - aBefore.battle_id;
				if( !getup &&lUp.battle_id != 0 ) {
					getup = true;
				}
		lUp.status = aAfter.status - aBefore.status;
				if( !getup &&lUp.status != 0 ) {
					getup = true;
				}
		// getup is true if at least one difference was nonzero; status going from 1 to 3 with all
		// else equal gives status 2 and zeros elsewhere.
		if( getup ) {
			aUp = lUp;
		} else {
			aUp = null;
		}
		return getup;
	}

	/**
	 * アップレコードセット、追加レコードセットの取得
	 * @param[in]	aBeforeArr	前段のレコードセット
	 * @param[in]	aAfterArr	最新のレコードセット
	 * @param[out]	aUpArr		アップレコードセット
	 * @param[out]	aAddArr		追加レコードセット
	 * @param[out]	aUpCurRefArr	アップ対象の現在値レコードセット
	 */
public static void GetUpAdd(TUserQuestBattleHistory[] aBeforeArr, TUserQuestBattleHistory[] aAfterArr, out TUserQuestBattleHistory[] aUpArr, out TUserQuestBattleHistory[] aAddArr, out TUserQuestBattleHistory[] aUpCurRefArr)
	{
		gUpList.Clear();
		gUpCurRefList.Clear();
		gAddList.Clear();
		gPrimaryKeyDicBefore.Clear();

		foreach( TUserQuestBattleHistory before in aBeforeArr ) {
			// A duplicated id in the earlier set makes Add throw ArgumentException.
			gPrimaryKeyDicBefore.Add(before.PrimaryKey(), before);
		}

		foreach( TUserQuestBattleHistory after in aAfterArr ) {
			if( ! gPrimaryKeyDicBefore.ContainsKey(after.PrimaryKey()) ) {
				gAddList.Add(after);
			} else {
				TUserQuestBattleHistory up = null;
				if( GetUp(gPrimaryKeyDicBefore[after.PrimaryKey()], after, ref up) ) {
					gUpList.Add(up);
					gUpCurRefList.Add(after);
				}
			}
		}

		// Entries found only in the earlier set are not reported. The two change arrays are built
		// together, so equal indexes refer to the same entry.
		aUpArr = gUpList.ToArray();
		aAddArr = gAddList.ToArray();
		aUpCurRefArr = gUpCurRefList.ToArray();
	}
}
