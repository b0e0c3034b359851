/*
 * Splits a later set of material records into new keys and changed amounts relative to an earlier
 * set. GetUpAdd indexes the earlier array by PrimaryKey, adds later records with unknown keys to
 * the added list, and passes matched pairs to GetUp, which returns a difference record only when
 * num changed. The static lists and dictionary are emptied at the start of each GetUpAdd and their
 * contents copied out with ToArray.
 */
using System.Linq;
using System.Collections.Generic;

/**
 * ユーザーマテリアルDiff
 * アップ、追加、アップ対象の現在値のリスト取得用拡張メソッドを定義します。
 */
public static class TUserMaterialDiff
{
	/** アップリスト */
	private static List<TUserMaterial> gUpList = new List<TUserMaterial>();

	/** アップ対象の現在値リスト */
	private static List<TUserMaterial> gUpCurRefList = new List<TUserMaterial>();

	/** 追加リスト */
	private static List<TUserMaterial> gAddList = new List<TUserMaterial>();

	/** 
	 * 主キー用
	 * 前段のレコードセット
	 */
	private static Dictionary<string, TUserMaterial> gPrimaryKeyDicBefore = new Dictionary<string, TUserMaterial>();

	/** 主キー文字列生成 */
	public static string PrimaryKey(this TUserMaterial aThis)
	{
		// user_id and material_id are joined as text with no separator.
		return  aThis.user_id.ToString()
			+ aThis.material_id.ToString()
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
	public static bool GetUp(TUserMaterial aBefore, TUserMaterial aAfter, ref TUserMaterial aUp)
	{
		TUserMaterial lUp = new TUserMaterial();
		bool getup = false;
		lUp.user_id = aBefore.user_id;
		lUp.material_id = aBefore.material_id;
		// The result keeps the key fields of aBefore and holds num as after minus before; 20 then
		// 15 gives -5, while equal values yield null and false.
		lUp.num = aAfter.num - aBefore.num;
				if( !getup &&lUp.num != 0 ) {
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
	public static void GetUpAdd(TUserMaterial[] aBeforeArr, TUserMaterial[] aAfterArr, out TUserMaterial[] aUpArr, out TUserMaterial[] aAddArr, out TUserMaterial[] aUpCurRefArr)
	{
		gUpList.Clear();
		gUpCurRefList.Clear();
		gAddList.Clear();
		gPrimaryKeyDicBefore.Clear();

		foreach( TUserMaterial before in aBeforeArr ) {
			// Repeated key strings in the earlier set make Add throw ArgumentException.
			gPrimaryKeyDicBefore.Add(before.PrimaryKey(), before);
		}

		foreach( TUserMaterial after in aAfterArr ) {
			if( ! gPrimaryKeyDicBefore.ContainsKey(after.PrimaryKey()) ) {
				gAddList.Add(after);
			} else {
				TUserMaterial up = null;
				if( GetUp(gPrimaryKeyDicBefore[after.PrimaryKey()], after, ref up) ) {
					gUpList.Add(up);
					gUpCurRefList.Add(after);
				}
			}
		}

		// aUpArr[i] and aUpCurRefArr[i] always refer to the same key; keys present only in the
		// earlier set produce nothing.
		aUpArr = gUpList.ToArray();
		aAddArr = gAddList.ToArray();
		aUpCurRefArr = gUpCurRefList.ToArray();
	}
}
