/*
 * Holds a selection count whose change callback stays silent until the first assignment.
 */
using System;

/// <summary>
/// CountableModalの点灯用クラスです
/// </summary>
public class CountableIconData
{
	private int _SelectCnt;
	public int selectCnt {
		get {
			if (_SelectCnt == -1) {
				return 0;
			} else {
				return _SelectCnt;
			}
		}
		set {
			// Runs before storing, so the callback still reads the old count.
			if (value != _SelectCnt && _SelectCnt != -1) {
				if(_OnChangeCnt != null){
					_OnChangeCnt();
				}
			}
			_SelectCnt = value;
		}
	}
	
	public Action _OnChangeCnt;
	
	public CountableIconData()
	{
		_SelectCnt = -1;
	}
}
