/*
 * Shows or hides parts of the battle UI from its flags: the player HP bar, the combo label's first
 * child, and each battlePlayerUI entry by its index against the four status flags.
 */
using UnityEngine;
using System.Linq;

public class TutorialCommand_PlayerUIActivate : TutorialCommandCompornent
{
    public bool playerHPBar;
    public bool playerStatus_1;
    public bool playerStatus_2;
    public bool playerStatus_3;
    public bool playerStatus_4;
    public bool combo;

    public override bool OnInit()
    {
        PanelBattleContoroller.instance._PlayerHPBar.gameObject.SetActive(playerHPBar);
        bool[] flags = new bool[] { playerStatus_1, playerStatus_2, playerStatus_3, playerStatus_4 };
        // Entries pair with flags by position, so battlePlayerUI must hold at most four entries;
        // index 4 would fall outside flags.
        foreach (var value in PanelBattleContoroller.instance.battlePlayerUI.Select((value, index) => new { value, index }))
        {
            value.value.gameObject.SetActive(flags[value.index]);
        }
        ComboLabel.instance.transform.GetChild(0).gameObject.SetActive(combo);

        return true;
    }
}
