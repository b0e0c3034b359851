/*
 * A retire confirmation dialog. Awake finds the OK and Cancel buttons by child name and wires them
 * to handlers that both simply hide the dialog.
 */
using UnityEngine;

public class BattleRetireDialog : MonoBehaviour
{
    private UIButton _UIButtonOk;
    private UIButton _UIButtonCancel;
    //==========================================================================
    private void Awake()
    {
        _UIButtonOk = transform.Find("btn_ok").GetComponent<UIButton>();
        EventDelegate.Add(_UIButtonOk.onClick, OnClickOk);

        _UIButtonCancel = transform.Find("btn_cancel").GetComponent<UIButton>();
        EventDelegate.Add(_UIButtonCancel.onClick, OnClickCancel);
    }

    private void OnClickOk()
    {
        gameObject.SetActive(false);
    }

    private void OnClickCancel()
    {
        gameObject.SetActive(false);
    }


}
