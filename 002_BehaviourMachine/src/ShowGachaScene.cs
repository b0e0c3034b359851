/*
 * Loads GachaScene when the button assigned in the inspector is clicked; the click handler is
 * registered in Awake.
 */
using UnityEngine;

public class ShowGachaScene : MonoBehaviour {
    public UIButton _showBtn;

    void Awake()
    {
        if (_showBtn != null && _showBtn is UIButton)
            EventDelegate.Add(_showBtn.onClick, OnShowBtn);
    }

    void OnShowBtn()
    {
        Application.LoadLevel("GachaScene");
    }
}
