/*
 * Opens the battle menu dialog: Awake registers OnClick on this object's UIButton, and each click
 * activates the assigned dialog GameObject.
 */
using UnityEngine;

public class BattleMenuButton : MonoBehaviour
{
    private UIButton _UIButton;

    public GameObject _GoBattleMenuDialog;
    //==========================================================================
    private void Awake()
    {
        _UIButton = GetComponent<UIButton>();
        EventDelegate.Add(_UIButton.onClick, OnClick);
    }
    //==========================================================================
    private void OnClick()
    {
        _GoBattleMenuDialog.SetActive(true);
    }
}
