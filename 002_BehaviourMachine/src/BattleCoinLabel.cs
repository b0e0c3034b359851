using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// Running coin total shown with thousands separators.
/// </summary>
public class BattleCoinLabel : SingletonMonoBehaviour<BattleCoinLabel>
{

    private UILabel _UILabel;
    public int _Count;

    protected override void Awake()
    {
        base.Awake();
        _UILabel = GetComponent<UILabel>();
        _UILabel.text = "0";
    }

    public static void AddCount(int aAdd)
    {
        instance._Count += aAdd;
        // Currency format with the invariant culture gives, for example, 12345 as "12,345.00" behind the invariant currency symbol;
        // the symbol and the ".00" are then removed to leave "12,345".
        string coin = instance._Count.ToString("C", CultureInfo.InvariantCulture);
        coin = coin.Replace(".00", String.Empty);
        coin = coin.Replace(CultureInfo.InvariantCulture.NumberFormat.CurrencySymbol, String.Empty);
        instance._UILabel.text = coin;
    }
}
