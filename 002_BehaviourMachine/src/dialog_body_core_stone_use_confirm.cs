/*
 * Core stone spending confirmation. SetBody shows the balance and puts the amount into the
 * message. A law-info button opens a page in the web view.
 */
using UnityEngine;

public class dialog_body_core_stone_use_confirm : UIParts2 {

    public UIButton _UIButtonLaw;

    protected override void StartRun()
    {
        base.StartRun();
        _UIButtonLaw = transform.Find("parts_btn_law_info").GetComponent<UIButton>();
        _UIButtonLaw.SetOnClick(OnClickAgreement);
    }

    public void SetBody (int aUseCnt) {

        _UILabelDic["lbl_core_stone_num"].text = UserDataManagerBase.t_user.dia_all.ToString();
        _UILabelDic["lbl_message"].text = _UILabelDic["lbl_message"].text.Replace("<num>", aUseCnt.ToString());
    }

    public void OnClickAgreement()
    {
        // The collider stays off for half a second after a tap, which blocks repeated page opens.
        _UIButtonLaw.GetComponent<BoxCollider>().enabled = false;

        SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0.5f, () => {
            _UIButtonLaw.GetComponent<BoxCollider>().enabled = true;
        });

        SingletonMonoBehaviour<WebView>.instance.OpenPage("http://www.publisher.example/aos/soularms.html");
    }

}
