/*
 * Displays one shared coin total on every live label. The static value and instance list are
 * shared by all labels. Each label registers in Start and unregisters in OnDestroy. SetValue and
 * AddValue change the total and then redraw every registered label.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// 所持硬貨表示ラベル
/// </summary>
public class HaveCoinLabel : MonoBehaviour
{
    public UILabel label;

	/// <summary>
	/// Shared by all instances. Start replaces it with the player's gold.
	/// </summary>
	static int _value = 12345;
	static List<HaveCoinLabel> allInstance = new List<HaveCoinLabel>();

	/// <summary>
	/// 破棄
	/// </summary>
	void OnDestroy(){
		allInstance.Remove(this);
	}

	/// <summary>
	/// 全プレハブインスタンスのアップデート
	/// ※SetValue,AddValueの後に全プレハブインスタンスのアップデートをかけたい人が使ってください。
	/// </summary>
	public static void AllInstanceUpdate(){
		foreach(var instance in allInstance){
			instance.Reset ();
		}
	}

	/// <summary>
    /// プレイヤー情報から表示を更新します
    /// </summary>
    public static void UpdateFromPlayerInfo()
    {
		SetValue(UserDataManagerBase.t_user.gold);
    }


    public static void SetValue(int value)
    {
        _value = value;

		AllInstanceUpdate ();
    }

    public static void AddValue(int value)
    {
        SetValue(_value + value);
    }

    public void Reset()
    {
        // Invariant "C" formatting adds the generic currency sign and two decimals, so 12345
        // becomes "¤12,345.00". The replacements below strip these, leaving "12,345".
        string text = _value.ToString( "C", CultureInfo.InvariantCulture );
        text = text.Replace( ".00", string.Empty );
        text = text.Replace( "$", string.Empty );
        text = text.Replace( "\u00A4", string.Empty );
        label.text = text;
    }

    // Use this for initialization
    void Start()
    {
        if (label == null)
        {
            // Falls back to a label on the same object.
            label = gameObject.GetComponent<UILabel>();
        }

		allInstance.Add (this);

        // Redraws every registered label, not only this one.
        UpdateFromPlayerInfo();
    }
}
