using UnityEngine;
using System.Globalization;


/// <summary>
/// Shows the running experience total for the battle; AddCount is static and goes through the
/// singleton, so it needs an instance that has already run Awake.
/// </summary>
public class BattleExpLabel : SingletonMonoBehaviour<BattleExpLabel>
{
    private UILabel _UILabel;

    public int _Count;
    //==========================================================================
    protected override void Awake()
    {
        base.Awake();

        _UILabel = GetComponent<UILabel>();
        _UILabel.text = "0";
    }

    //==========================================================================
    public static void AddCount(int aAdd)
    {
        SingletonMonoBehaviour<BattleExpLabel>.instance._Count += aAdd;

        // Currency format is used only for its thousands separators; with invariant culture 12345
        // becomes "\u00A412,345.00", then the two replaces below leave "12,345".
        string tOut = (SingletonMonoBehaviour<BattleExpLabel>.instance._Count).ToString("C", CultureInfo.InvariantCulture);
        tOut = tOut.Replace(".00", string.Empty);
        tOut = tOut.Replace("\u00A4", string.Empty);
        SingletonMonoBehaviour<BattleExpLabel>.instance._UILabel.text = tOut;
    }

}
