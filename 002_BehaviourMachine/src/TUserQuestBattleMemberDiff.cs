/*
 * Compares earlier and later battle member records keyed only by user and reports members that are
 * new or whose history_id changed. GetUpAdd indexes the earlier set by PrimaryKey, lists later
 * records with unknown users as added, and runs matched pairs through GetUp. GetUp copies user_id
 * and sets history_id to after minus before, returning null and false when that is 0. Static
 * working collections are cleared at the start of every GetUpAdd.
 */
using System.Linq;
using System.Collections.Generic;

/**
 * ユーザークエストバトル戦闘メンバーDiff
 * アップ、追加、アップ対象の現在値のリスト取得用拡張メソッドを定義します。
 */
public static class TUserQuestBattleMemberDiff
{
	/** アップリスト */
	private static List<TUserQuestBattleMember> gUpList = new List<TUserQuestBattleMember>();

	/** アップ対象の現在値リスト */
	private static List<TUserQuestBattleMember> gUpCurRefList = new List<TUserQuestBattleMember>();

	/** 追加リスト */
	private static List<TUserQuestBattleMember> gAddList = new List<TUserQuestBattleMember>();

	/** 
	 * 主キー用
	 * 前段のレコードセット
	 */
	private static Dictionary<string, TUserQuestBattleMember> gPrimaryKeyDicBefore = new Dictionary<string, TUserQuestBattleMember>();

	/** 主キー文字列生成 */
	public static string PrimaryKey(this TUserQuestBattleMember aThis)
	{
		// user_id alone is the key, so a user can appear only once in the earlier set.
		return  aThis.user_id.ToString()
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
	public static bool GetUp(TUserQuestBattleMember aBefore, TUserQuestBattleMember aAfter, ref TUserQuestBattleMember aUp)
	{
		TUserQuestBattleMember lUp = new TUserQuestBattleMember();
		bool getup = false;
		lUp.user_id = aBefore.user_id;
		// history_id is differenced like a counter: 10 then 14 gives 4, not the new id 14.
		lUp.history_id = aAfter.history_id - aBefore.history_id;
				if( !getup &&lUp.history_id != 0 ) {
					getup = true;
				}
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
public static void GetUpAdd(TUserQuestBattleMember[] aBeforeArr, TUserQuestBattleMember[] aAfterArr, out TUserQuestBattleMember[] aUpArr, out TUserQuestBattleMember[] aAddArr, out TUserQuestBattleMember[] aUpCurRefArr)
	{
		gUpList.Clear();
		gUpCurRefList.Clear();
		gAddList.Clear();
		gPrimaryKeyDicBefore.Clear();

		foreach( TUserQuestBattleMember before in aBeforeArr ) {
			// A second earlier record for the same user makes Add throw ArgumentException.
			gPrimaryKeyDicBefore.Add(before.PrimaryKey(), before);
		}

		foreach( TUserQuestBattleMember after in aAfterArr ) {
			if( ! gPrimaryKeyDicBefore.ContainsKey(after.PrimaryKey()) ) {
				gAddList.Add(after);
			} else {
				TUserQuestBattleMember up = null;
				if( GetUp(gPrimaryKeyDicBefore[after.PrimaryKey()], after, ref up) ) {
					gUpList.Add(up);
					gUpCurRefList.Add(after);
				}
			}
		}

		// Users present only in the earlier set are omitted. The returned arrays are fresh copies,
		// and aUpArr[i] matches aUpCurRefArr[i].
		aUpArr = gUpList.ToArray();
		aAddArr = gAddList.ToArray();
		aUpCurRefArr = gUpCurRefList.ToArray();
	}
}
