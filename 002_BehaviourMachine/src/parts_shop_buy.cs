/*
 * Shows one shop product as a scroll-list element and runs its purchase. SetItemData fills the
 * labels, badge, time-left text, icon and button wiring, and sets which handler a tap calls: OnBuy
 * for ordinary products, ShowTicketDialogue for ticket products. OnBuy hands off to BuyProcess,
 * which asks GameLibHelper for a purchase alert and then an order, keeps the order in curOrder,
 * and picks by callback type and age group whether to send the order at once, show the spending
 * alert, or open an age or parental dialog. SendOrder submits curOrder, reloads user data, reports
 * the sale, shows the result and rebuilds the shop list. IsBuy goes true when BuyProcess starts
 * and is cleared on the dialog paths that end a purchase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.adjust.sdk;
using QuaviNex;
using UnityEngine;

public class parts_shop_buy : UINewScrollElementParts
{
    /// <summary>
    /// Product now shown; SetItemData dereferences it at once, so it must not be null there.
    /// UnSubstantiate resets it to null.
    /// </summary>
    public ShopProductData data = null;

    public GameObject lackyRoot;

    /// <summary>
    /// Set in BuyProcess's order callback and read by SendOrder, including when SendOrder runs
    /// later from a dialog; SendOrder clears it only after a successful submit.
    /// </summary>
    public Order curOrder;
    /// <summary>
    /// Static, so it is shared by all elements; OnBuy sets it to the element whose purchase was
    /// started most recently.
    /// </summary>
    public static parts_shop_buy currentShopItem;

    /// <summary>
    /// Reset by SetItemData, set by BuyProcess, and cleared by the close handlers of the dialogs
    /// that end or abandon a purchase.
    /// </summary>
    public bool IsBuy = false;

    /// <summary>
    /// Kept in a field so the failure callback in SendOrder can read the error code from this
    /// request's receiver.
    /// </summary>
    private ApiShopTicket apiShopTicket;

    /// <summary>
    /// Fills every display part from the product and rewires the buttons, so it must run before any
    /// purchase method that reads data.
    /// </summary>
    public void SetItemData(ShopProductData data)
    {
        IsBuy = false;

        this.data = data;

        // 共通
        this._UILabelDic["lbl_GemName"].text = data.name;
        this._UILabelDic["lbl_Howmeny"].text = data.count.ToString();
        this._UILabelDic["lbl_Set"].text = "個";
        // The "#,0" format adds thousands separators and drops decimals: a price of 12000 shows as
        // 12,000.
        this._UILabelDic["lbl_Money"].text = data.price.ToString("#,0");

        // 左上
        if (data.freeGem > 0)
        {
            // The whole top-left badge, not only its label, is shown when the product carries free
            // gems and hidden when freeGem is zero or less.
            this._UILabelDic["lbl_TopY"].transform.parent.gameObject.SetActive(true);
            this._UILabelDic["lbl_TopY"].text = data.freeGem.ToString() + "個";
        }
        else
        {
            this._UILabelDic["lbl_TopY"].transform.parent.gameObject.SetActive(false);
        }

        // 右下残り回数
        if (data.limitedCount > 0)
        {
            // Purchase-limit text appears only for a positive limitedCount; the switch below can
            // overwrite it for description 5.
            this._UILabelDic["lbl_BtmR"].text = data.limitedCount.ToString() + "回まで";
            this._UILabelDic["lbl_BtmR"].gameObject.SetActive(true);
        }
        else
        {
            this._UILabelDic["lbl_BtmR"].gameObject.SetActive(false);
        }

        // The description code picks the badge sprite under the frame; codes 1 to 6 show it and
        // any other value hides the frame's parent. Code 5 also forces the limit label to a
        // one-time limit, and code 6 is the case TicketPurchasedDisplay treats as a ticket
        // product.
        switch (data.description)
        {
            case 1:
                this._UISpriteDic["spr_Flame"].transform.parent.gameObject.SetActive(true);
                this._SwitcherRootDic["swt_Badge"].Activate("Badge_01_Sale");
                break;
            case 2:
                this._UISpriteDic["spr_Flame"].transform.parent.gameObject.SetActive(true);
                this._SwitcherRootDic["swt_Badge"].Activate("Badge_02_Starter");
                break;
            case 3:
                this._UISpriteDic["spr_Flame"].transform.parent.gameObject.SetActive(true);
                this._SwitcherRootDic["swt_Badge"].Activate("Badge_03_Limit");
                break;
            case 4:
                this._UISpriteDic["spr_Flame"].transform.parent.gameObject.SetActive(true);
                this._SwitcherRootDic["swt_Badge"].Activate("Badge_04_Deal");
                break;
            case 5:
                this._UISpriteDic["spr_Flame"].transform.parent.gameObject.SetActive(true);
                this._SwitcherRootDic["swt_Badge"].Activate("Badge_05_FirstOnly");
                this._UILabelDic["lbl_BtmR"].text = "1回まで";
                this._UILabelDic["lbl_BtmR"].gameObject.SetActive(true);
                break;
            case 6:
                this._UISpriteDic["spr_Flame"].transform.parent.gameObject.SetActive(true);
                this._SwitcherRootDic["swt_Badge"].Activate("Badge_06_set");
                break;
            default:
                this._UISpriteDic["spr_Flame"].transform.parent.gameObject.SetActive(false);
                break;
        }

        //期限テキスト表示
        if (data.endDateTime.Length > 0)
        {
            // An empty endDateTime hides the time-left label; a non-empty one is parsed with
            // DateTime.Parse, which throws on text it cannot read, and compared with the server
            // clock rather than the device clock.
            DateTime endDateTime = DateTime.Parse(data.endDateTime);
            DateTime currentTime = UnixTime.FromUnixTime(ApiServerTime.Time);
            TimeSpan remainingTime = endDateTime - currentTime;
            // Buckets the time left into days, hours or minutes. For 30 hours left, 30 / 24
            // truncates to 1 and adding 1 gives 2 days; for 90 minutes, 90 / 60 truncates to 1 and
            // gives 2 hours.
            if (remainingTime.TotalHours < 24)
            {
                // Inside the minute bucket the text is the truncated minute count plus 1: 59.5
                // minutes gives 60 minutes, 0.5 minutes gives 1 minute.
                if (remainingTime.TotalMinutes < 60)
                {
                    //1分未満は切り上げで1分と表示する
                    if (remainingTime.TotalMilliseconds < 60)
                        this._UILabelDic["lbl_BtmY"].text = "あと1分";
                    else
                    {
                        //1分以上は切り捨てで1分と表示する
                        int remainingMinute = (int)remainingTime.TotalMinutes + 1;
                        // Only a remaining time below 60 milliseconds takes the fixed one-minute
                        // text above; that includes a negative span once the end time has passed.
                        this._UILabelDic["lbl_BtmY"].text = "あと" + remainingMinute + "分";
                    }
                }
                else
                {
                    //1時間以内はに表示する
                    int remainingHour = (int)(remainingTime.TotalMinutes / 60) + 1;
                    // Reached for 60 minutes up to under 24 hours: exactly 60 minutes gives
                    // (int)(60 / 60) + 1 = 2 hours.
                    this._UILabelDic["lbl_BtmY"].text = "あと" + remainingHour + "時間";
                }
            }
            else
            {
                //1日以下未満は切り捨てで1日と表示する
                int remainingDay = (int)(remainingTime.TotalHours / 24) + 1;
                // Reached for 24 hours or more: exactly 48 hours gives (int)(48 / 24) + 1 = 3
                // days.
                this._UILabelDic["lbl_BtmY"].text = "あと" + remainingDay + "日";
            }

            // The label is activated only after one of the three branches has written its text.
            this._UILabelDic["lbl_BtmY"].gameObject.SetActive(true);
        }
        else
        {
            this._UILabelDic["lbl_BtmY"].gameObject.SetActive(false);
        }

        //チケットの購入履歴に応じて表示を変更する
        TicketPurchasedDisplay();

        if (data.product == null)
        {
            return;
        }
    }

    /// <summary>
    /// Chooses the icon from the item count and sets which buy button is visible and what it calls,
    /// keyed on description 6 and the ticket state.
    /// </summary>
    private void TicketPurchasedDisplay()
    {
        Debug.LogError("TicketPurchasedDisplay");
        //アイコン表示
        string strIcon = "Icon_";
        // Count thresholds: below 3 uses Icon_1, 3 to 49 uses Icon_2, 50 or more uses Icon_3; for
        // example a count of 10 gives Icon_2.
        if (data.count < 3)
        {
            strIcon += "1";
        }
        else if(data.count < 50)
        {
            strIcon += "2";
        }
        else
        {
            strIcon += "3";
        }
        _SwitcherRootDic["swt_Icon"].Activate(strIcon);
        
        // Any description other than 6 is an ordinary product: the get button calls OnBuy directly
        // and the check button gets an empty handler.
        if(this.data.description != 6){
            Debug.LogError("TicketPurchasedDisplay2");
            this._UISpriteDic["btn_get"].gameObject.SetActive(true);
            this._UISpriteDic["btn_chek"].gameObject.SetActive(false);

            UIButtonExtension.SetOnClick(_UIButtonDic["btn_chek"], () => { });
            UIButtonExtension.SetOnClick(_UIButtonDic["btn_get"], OnBuy);

            return;
        }

        Debug.LogError("TicketPurchasedDisplay3");

        // The ticket type is recomputed from data.ticket on each read, so this switch and
        // ShowTicketDialogue read the same state as long as data is unchanged.
        switch (currentShopTicketType)
        {
            // No ticket yet: the get button opens the ticket dialog first instead of buying
            // directly, and that dialog's confirm action calls OnBuy.
            case ShopTicketType.not_have_ticket:
                this._UIButtonDic["btn_get"].gameObject.SetActive(true);
                this._UIButtonDic["btn_chek"].gameObject.SetActive(false);

                UIButtonExtension.SetOnClick(_UIButtonDic["btn_chek"], () => { });
                UIButtonExtension.SetOnClick(_UIButtonDic["btn_get"], ShowTicketDialogue);
                break;
            // With an existing ticket both remaining cases look the same here, Icon_4 and the
            // check button; they differ only in what ShowTicketDialogue lets the user do next.
            case ShopTicketType.have_ticket_additional_purchase:
                this._SwitcherRootDic["swt_Icon"].Activate("Icon_4");
                this._UIButtonDic["btn_get"].gameObject.SetActive(false);
                this._UIButtonDic["btn_chek"].gameObject.SetActive(true);

                UIButtonExtension.SetOnClick(_UIButtonDic["btn_get"], () => { });
                UIButtonExtension.SetOnClick(_UIButtonDic["btn_chek"], ShowTicketDialogue);
                break;
            case ShopTicketType.have_ticket_not_additional_purchase:
                this._SwitcherRootDic["swt_Icon"].Activate("Icon_4");
                this._UIButtonDic["btn_get"].gameObject.SetActive(false);
                this._UIButtonDic["btn_chek"].gameObject.SetActive(true);

                UIButtonExtension.SetOnClick(_UIButtonDic["btn_get"], () => { });
                UIButtonExtension.SetOnClick(_UIButtonDic["btn_chek"], ShowTicketDialogue);
                break;
            // Reached only when the getter returns none, which happens when data is null; the
            // getter has already opened the error dialog by then.
            default:
                Debug.LogError("値段 " + this.data.price + " 円のアイテムのチケットは " + currentShopTicketType.ToString());
                Debug.LogError("parts_shop_buy SetItemData currentShopTicketType default");
                break;
        }
    }

    public override void Substantiate(object aObj)
    {
    }

    /// <summary>
    /// After this, BuyProcess meets a null data and shows the unavailable dialog instead of
    /// ordering.
    /// </summary>
    public override void UnSubstantiate(object aObj)
    {
        this.data = null;
    }

    /// <summary>
    /// Entry point for a purchase tap; the ticket dialog and the age-confirm and age-input dialogs
    /// also take it as their retry action, so it can run more than once for one purchase.
    /// </summary>
    public void OnBuy()
    {
        // Taps are ignored while the ItemShop singleton reports it is closed; nothing else is
        // changed in that case.
        if (!SingletonMonoBehaviour<ItemShop>.instance.isOpen)
        {
            return;
        }

        // Recorded before the blocker goes up so code outside this element can find the element
        // being bought.
        currentShopItem = this;

        // The input blocker stays up until a later callback or dialog path turns it off.
        SingletonExecInEdit<UiManager>.instance.SetBlocker(true, true);

        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);

        if (PlayerPrefs.GetInt("FIRST_AGE_CONFIRM", 0) == 0)
        {
            BuyProcess();
            return;
        }

        AgeVerification age = GameLibHelper.GetAgeData();

        if (age == null)
        {
            BuyProcess();
            return;
        }

        int ageGroup = age.getGroup();

        BuyProcess();
    }

    /// <summary>
    /// Asks an adult user to confirm a purchase that would pass the monthly spending limit. It is
    /// only reached from BuyProcess callbacks after curOrder has been set, because the confirm
    /// button submits that order.
    /// </summary>
    public void ShowAdultAlert()
    {
        // 表示前にブロッカーオフ
        SingletonExecInEdit<UiManager>.instance.SetWaitBlocker(false, 0.5f);
        DialogManager.OpenDialogTwoButton("注意！", "今回の購入を行うと今月の購入上限額10万円を超えます。\nよろしいですか？", "はい", "いいえ",
            () =>
            {
                // 表示タイトル、表示メッセージ、ボタン表示文字列、ボタン押下時の処理
                SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                DialogManager.Close();
                // Confirm leaves IsBuy as it is and goes straight to SendOrder; the other two
                // handlers give up the purchase and clear IsBuy.
                SendOrder();
            }, () =>
            {
                SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
                DialogManager.Close();
                IsBuy = false;
            },() =>
            {
                // ソフトウェアキーボードのバックキーが押されたとき、ダイアログ表示外の領域がタッチされたときの処理
                // 表示タイトル、表示メッセージ、ボタン表示文字列、ボタン押下時の処理
                SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
                DialogManager.Close();
                IsBuy = false;
            });
    }

    /// <summary>
    /// Starts an order. The purchase-alert request runs first, and the order request runs inside
    /// its success callback, so alert.DisplayAlert is available when the order result is handled.
    /// </summary>
    public void BuyProcess()
    {
        IsBuy = true;
        // With no product object the purchase cannot go on; the dialog shows the fixed code
        // NoSupport in place of a numeric one and no request is sent.
        if (data == null || data.product == null)
        {
            SingletonExecInEdit<UiManager>.instance.SetWaitBlocker(false, 0.5f);

            DialogManager.OpenDialogOneButton(
            "購入機能停止中",
            "現在、購入処理が利用できません。\n通信環境をご確認いただくか、\n利用可能になるまでしばらく時間を置いて下さい。\n(エラーコード：[code])\n\n引き続きソウルアームズをお楽しみ下さい。".Replace("[code]", "NoSupport"),
            "OK",
                       () =>
                       {
                           // 表示タイトル、表示メッセージ、ボタン表示文字列、ボタン押下時の処理
                           SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
                           DialogManager.Close();
                           IsBuy = false;
                       },
                        () =>
                        {
                            // ソフトウェアキーボードのバックキーが押されたとき、ダイアログ表示外の領域がタッチされたときの処理
                            // 表示タイトル、表示メッセージ、ボタン表示文字列、ボタン押下時の処理
                            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
                            DialogManager.Close();
                            IsBuy = false;
                        }
           );

            return;
        }

        // Turned on again here because BuyProcess is public and can be called without going
        // through OnBuy.
        SingletonExecInEdit<UiManager>.instance.SetBlocker(true, true);

        // Read once, before the asynchronous calls, and captured by the callbacks below, which
        // each call getGroup on it.
        AgeVerification age = GameLibHelper.GetAgeData();

        GameLibHelper.GetPurchaseAlert(data.product, delegate (bool isAlertOn, PurchaseAlert alert)
        {
            // Requested with the product id; the order callback and the error callback below are
            // separate paths.
            GameLibHelper.GetOrder(data.product.getProductId(), delegate (Order order, GGLOrderCallBackType type)
            {
                // Stored before the type check, so whichever branch later calls SendOrder submits
                // this order.
                curOrder = order;
                switch (type)
                {
                    // Order accepted: adults either send at once or see the spending alert;
                    // unknown and minor groups are passed to the parental-consent dialog with
                    // SendOrder as its continuation.
                    case GGLOrderCallBackType.success:
                    {
                        int ageGroup = age.getGroup();
                        switch (ageGroup)
                        {
                            case AgeVerification.AGE_GROUP_ADULT:
                                // 開発環境はパレメータのみで判断
                                if (BuildEnvironment.isDevelopBuild)
                                {
                                    // In development builds the alert is driven only by the
                                    // ALERT_CONFIRM_OPTION preference, which defaults to On; any
                                    // stored value above Off shows the alert and Off or lower
                                    // sends the order at once.
                                    int confirmOption = PlayerPrefs.GetInt("ALERT_CONFIRM_OPTION", (int) AlertConfirmOption.On);
                                    if (confirmOption > (int) AlertConfirmOption.Off)
                                    {
                                        ShowAdultAlert();
                                    }
                                    else
                                    {
                                        SendOrder();
                                    }
                                }
                                else
                                {
                                    // In release builds the server's alert result decides, so the
                                    // preference above has no effect there.
                                    if (alert.DisplayAlert)
                                    {
                                        ShowAdultAlert();
                                    } 
                                    else
                                    {
                                        SendOrder();
                                    }
                                }
                                break;
                            case AgeVerification.AGE_GROUP_UNKNOWN:
                            case AgeVerification.AGE_GROUP_MINOR_JUNIOR:
                            case AgeVerification.AGE_GROUP_MINOR_SENIOR:
                                SingletonExecInEdit<UiManager>.instance.SetWaitBlocker(false, 0.5f);
                                // IsBuy is cleared right after opening the dialog, while the
                                // dialog can still go on to call SendOrder.
                                DialogManager.OpenShopShopParentalAuth(SendOrder);
                                IsBuy = false;
                                break;
                        }
                        break;
                    }
                    // The caution result always ends in a confirmation dialog: adults get the
                    // spending alert with no preference or server check, and other groups get age
                    // confirmation or parental consent.
                    case GGLOrderCallBackType.cation:
                    {
                        int ageGroup = age.getGroup();
                        switch (ageGroup)
                        {
                            case AgeVerification.AGE_GROUP_ADULT:
                                ShowAdultAlert();
                                break;
                            case AgeVerification.AGE_GROUP_UNKNOWN:
                                // While FIRST_AGE_CONFIRM is 0, meaning no purchase has yet
                                // completed here, an unknown-age user sees the first-time age
                                // confirmation, which can rerun OnBuy; after that, the
                                // parental-consent dialog is shown instead.
                                if (PlayerPrefs.GetInt("FIRST_AGE_CONFIRM", 0) == 0)
                                {
                                    DialogManager.OpenShopAgeConfirm(OnBuy, true, this);
                                }
                                else
                                {
                                    DialogManager.OpenShopShopParentalAuth(SendOrder);
                                }

                                break;
                            default:
                                DialogManager.OpenShopShopParentalAuth(SendOrder);
                                break;
                        }

                        // Runs after any of the three cases above, so the blocker is released and
                        // IsBuy cleared even while the dialog that may call SendOrder or OnBuy is
                        // still open.
                        SingletonExecInEdit<UiManager>.instance.SetWaitBlocker(false, 0.5f);
                        IsBuy = false;
                        break;
                    }
                    // Any other callback type ends the purchase without a dialog; only the log
                    // records it.
                    default:
                    {
                        SingletonExecInEdit<UiManager>.instance.SetBlocker(false, false);
                        Debug.LogError("購入処理に失敗しました");
                        IsBuy = false;
                        break;
                    }
                }
            }, delegate(int code, string error)
            {
                // 年齢認証処理時にサーバー側からエラーが返ってきた時の処理
                // code: 16002 年齢認証されていません

                if (code != 16002)
                {
                    // Error callback of the order request: any code other than 16002 stops the
                    // purchase and shows that code in the dialog.
                    SingletonExecInEdit<UiManager>.instance.SetBlocker(false, false);

                    DialogManager.OpenDialogOneButton(
                        "購入機能停止中",
                        "現在、購入処理が利用できません。\n通信環境をご確認いただくか、\n利用可能になるまでしばらく時間を置いて下さい。\n(エラーコード：[code])\n\n引き続きソウルアームズをお楽しみ下さい。".Replace("[code]", code.ToString()),
                        "OK",
                        () =>
                        {
                            // 表示タイトル、表示メッセージ、ボタン表示文字列、ボタン押下時の処理
                            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
                            DialogManager.Close();
                            IsBuy = false;
                        },
                        () =>
                        {
                            //表示中に押下時
                            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
                            DialogManager.Close();
                            IsBuy = false;
                        });

                    return;
                }

                // Code 16002 is handled by age group instead of as a failure. The order callback
                // did not run on this path, so curOrder was not set by this request.
                Debug.LogError("code = 16002");
                int ageGroup = age.getGroup();
                switch (ageGroup)
                {
                    // The adult branch makes the same alert-or-send choice as in the success path
                    // above.
                    case AgeVerification.AGE_GROUP_ADULT:
                        // 開発環境はパレメータのみで判断
                        if (BuildEnvironment.isDevelopBuild)
                        {
                            int confirmOption = PlayerPrefs.GetInt("ALERT_CONFIRM_OPTION", (int) AlertConfirmOption.On);
                            if (confirmOption > (int) AlertConfirmOption.Off)
                            {
                                ShowAdultAlert();
                            }
                            else
                            {
                                SendOrder();
                            }
                        }
                        else
                        {
                            if (alert.DisplayAlert)
                            {
                                ShowAdultAlert();
                            } 
                            else
                            {
                                SendOrder();
                            }
                        }
                        break;
                    case AgeVerification.AGE_GROUP_MINOR_JUNIOR:
                    {
                        SingletonExecInEdit<UiManager>.instance.SetWaitBlocker(false, 0.5f);
                        Debug.LogError("ageGroup = 1 (QuaviNex.AgeVerification.AGE_GROUP_MINOR_JUNIOR)");
                        // The 15-and-under limit dialog ends the purchase on OK and on the back
                        // action; neither path sends the order.
                        DialogManager.OpenDialogOneButton(
                            "購入金額の上限です",
                            "今回の購入を行うと、15歳以下の方への限度額\n5,000円(税込)に到達します。\n購入履歴をご確認の上、制限内での購入をして下さい。\n限度額を超えた場合、翌月まで新規購入はできません。",
                            "OK",
                            () =>
                            {
                                // 表示タイトル、表示メッセージ、ボタン表示文字列、ボタン押下時の処理
                                SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                                DialogManager.Close();
                                IsBuy = false;
                            },
                            () =>
                            {
                                // ソフトウェアキーボードのバックキーが押されたとき、ダイアログ表示外の領域がタッチされたときの処理
                                // 表示タイトル、表示メッセージ、ボタン表示文字列、ボタン押下時の処理
                                SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                                DialogManager.Close();
                                IsBuy = false;
                            });
                    }
                        break;
                    // Same as the branch above, with the limit text for ages 16 to 19.
                    case AgeVerification.AGE_GROUP_MINOR_SENIOR:
                        SingletonExecInEdit<UiManager>.instance.SetWaitBlocker(false, 0.5f);
                        DialogManager.OpenDialogOneButton(
                            "購入金額の上限です",
                            "今回の購入を行うと、16歳以上20歳未満の方への限度額\n10,000円(税込)に到達します。\n" +
                            "購入履歴をご確認の上、制限内での購入をして下さい。\n限度額を超えた場合、翌月まで新規購入はできません。",
                            "OK",
                            () =>
                            {
                                // 表示タイトル、表示メッセージ、ボタン表示文字列、ボタン押下時の処理
                                SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                                DialogManager.Close();
                                IsBuy = false;
                            },
                            () =>
                            {
                                // ソフトウェアキーボードのバックキーが押されたとき、ダイアログ表示外の領域がタッチされたときの処理
                                // 表示タイトル、表示メッセージ、ボタン表示文字列、ボタン押下時の処理
                                SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                                DialogManager.Close();
                                IsBuy = false;
                            });
                        break;
                    case AgeVerification.AGE_GROUP_UNKNOWN:
                        SingletonExecInEdit<UiManager>.instance.SetWaitBlocker(false, 0.5f);
                        if (PlayerPrefs.GetInt("FIRST_AGE_CONFIRM", 0) == 0)
                        {
                            // The second argument passed with OnBuy is false here but true in the
                            // caution path above. After the first completed purchase the age-input
                            // dialog opens instead, with OnBuy as its retry.
                            DialogManager.OpenShopAgeConfirm(OnBuy, false, this);
                        }
                        else
                        {
                            // 親御さん年齢認証を表示する
                            DialogManager.OpenShopInputAge(OnBuy, this);
                            IsBuy = false;
                        }
                        break;
                    // Any other group ends the purchase without a dialog.
                    default:
                        SingletonExecInEdit<UiManager>.instance.SetWaitBlocker(false, 0.5f);
                        IsBuy = false;
                        break;
                }
                
            });
        }, delegate (int code, string error)
        {
            // Error callback of the purchase-alert request: the order request is never made, and
            // the returned code is shown in the dialog.
            SingletonExecInEdit<UiManager>.instance.SetBlocker(false, false);

            DialogManager.OpenDialogOneButton(
                "購入機能停止中",
                "現在、購入処理が利用できません。\n通信環境をご確認いただくか、\n利用可能になるまでしばらく時間を置いて下さい。\n(エラーコード：[code])\n\n引き続きソウルアームズをお楽しみ下さい。".Replace("[code]", code.ToString()),
                "OK",
                () =>
                {
                    // 表示タイトル、表示メッセージ、ボタン表示文字列、ボタン押下時の処理
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
                    DialogManager.Close();
                    IsBuy = false;
                },
                 () =>
                        {
                            // ソフトウェアキーボードのバックキーが押されたとき、ダイアログ表示外の領域がタッチされたときの処理
                            // 表示タイトル、表示メッセージ、ボタン表示文字列、ボタン押下時の処理
                            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
                            DialogManager.Close();
                            IsBuy = false;
                        }
                );
        });
    }

    /// <summary>
    /// Age registration for this element: success runs onSuccess unchanged, and failure shows the
    /// returned code and clears IsBuy so a new purchase can start.
    /// </summary>
    public void RegisterAge(bool isMinor, string birthday, System.Action onSuccess = null)
    {
        Panel_Shop.RegisterAge(isMinor, birthday, onSuccess, delegate (int code, string error)
        {
            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);

            DialogManager.OpenDialogOneButton(
                "年齢認証エラー",
                "年齢認証に失敗しました。\n通信環境等をご確認ください。\n(エラーコード:[code])\n\n引き続きソウルアームズをお楽しみ下さい。".Replace("[code]", code.ToString()),
                "OK",
                () =>
                {
                    // 表示タイトル、表示メッセージ、ボタン表示文字列、ボタン押下時の処理
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
                    DialogManager.Close();
                    IsBuy = false;
                },
                () =>
                 {
                             // ソフトウェアキーボードのバックキーが押されたとき、ダイアログ表示外の領域がタッチされたときの処理
                             // 表示タイトル、表示メッセージ、ボタン表示文字列、ボタン押下時の処理
                             SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
                                DialogManager.Close();
                                IsBuy = false;
                            }
                            );
        });
    }

    public void SendOrder()
    {
        // Blocker on for the whole submit; each success or failure path below turns it off.
        SingletonExecInEdit<UiManager>.instance.SetBlocker(true, true);
        // Submits the order stored by BuyProcess; the first delegate handles success and the last
        // one handles failure.
        GameLibHelper.SubmitOrder(curOrder, delegate ()
        {
            // Cleared at once so the same order cannot be submitted a second time from this
            // element.
            curOrder = null;
            // Gem total taken before the user data reload so the message can show before and
            // after: 100 before and 160 after gives "100 → 160".
            int b_dia = UserDataManagerBase.t_user.dia_all;
            ApiUserData api = new ApiUserData();
            api.SendRequest(delegate ()
            {
                // The sale is reported only after the user data reload succeeds; if the reload
                // fails, the error path below runs and nothing is reported.
                TapJoyManager.buyItem(this.data.product);

                AdjustEvent adjustEvent = new AdjustEvent("ADJUST_EVENT_TOKEN");
                adjustEvent.setRevenue(data.product.getPrice(), "JPY"); // ここは最新の購入金額で記録を飛ばす
                Adjust.trackEvent(adjustEvent);

                string text = "[item_name]を購入しました。\n（所持数\u3000[b_num] → [a_num]）";
                text = text.Replace("[item_name]", data.name);
                text = text.Replace("[b_num]", b_dia.ToString());
                text = text.Replace("[a_num]", UserDataManagerBase.t_user.dia_all.ToString());

                // Used for both the OK button and the back action of the success dialog. It clears
                // IsBuy, reloads the product list and ticket status, and then asks the server for
                // the extra ticket data before redrawing the list.
                Action ReturnShop = () =>
                {
                    IsBuy = false;
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                    GameLibHelper.GetProductList(delegate (ProductList product_list)
                    {
                        GameLibHelper.GetTicketStatus(delegate (List<Ticket> list)
                        {
                            // The ticket list is stored on Panel_Shop before the extra ticket
                            // request, so it is in place when the product list is redrawn.
                            Panel_Shop.ticketList = list;
                            // Collects each product's amenity label once and skips empty ones:
                            // products labelled "x", "x" and "" give the list ["x"].
                            HashSet<string> hashSet = new HashSet<string>();
                            for (int i = 0; i < product_list.getProductCount(); i++)
                            {
                                Product product = product_list.getProduct(i);
                                if (string.IsNullOrEmpty(product.getAmenityLabel()))
                                {
                                    continue;
                                }

                                hashSet.Add(product.getAmenityLabel());
                            }
                            List<string> AmenityLabelList = hashSet.ToList<string>();
                            //追加ticketの情報を取得するapi追加
                            apiShopTicket = new ApiShopTicket();
                            apiShopTicket.SendRequest(AmenityLabelList, delegate ()
                            {
                                Debug.LogError("apiShopTicket.SendRequest SUCCESS!!!!!");
                                // Only after the ticket request succeeds is the list redrawn, so
                                // each new element's SetItemData reads the updated ticket state.
                                Panel_Shop.instance.ShowProductList(product_list);
                                SingletonMonoBehaviour<GameApiManager>.instance.SetBlockerActive(false);
                            }, delegate ()
                            {
                                Debug.LogError("apiShopTicket.SendRequest Fail!!!!!");
                                SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);
                                // Each failure after the purchase (ticket request, ticket status,
                                // product list) closes the whole shop on OK instead of returning
                                // to it.
                                DialogManager.OpenDialogOneButton(
                            "購入機能停止中",
                            "現在、購入処理が利用できません。\n通信環境をご確認いただくか、\n利用可能になるまでしばらく時間を置いて下さい。\n(エラーコード：[code])\n\n引き続きソウルアームズをお楽しみ下さい。".Replace("[code]", apiShopTicket.GetReceiver().error_code.ToString()),
                            "OK",
                            () =>
                            {
                                // 表示タイトル、表示メッセージ、ボタン表示文字列、ボタン押下時の処理
                                SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
                                DialogManager.Close();
                                SingletonMonoBehaviour<ItemShop>.instance.CloseShop(false);
                                IsBuy = false;
                            });
                            });
                        }, delegate (int code, string error)
                        {
                            Debug.LogError("GAMELIB ERROR: code = " + code + " error = " + error);
                            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);
                            DialogManager.OpenDialogOneButton(
                            "購入機能停止中",
                            "現在、購入処理が利用できません。\n通信環境をご確認いただくか、\n利用可能になるまでしばらく時間を置いて下さい。\n(エラーコード：[code])\n\n引き続きソウルアームズをお楽しみ下さい。".Replace("[code]", code.ToString()),
                            "OK",
                            () =>
                            {
                                // 表示タイトル、表示メッセージ、ボタン表示文字列、ボタン押下時の処理
                                SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
                                DialogManager.Close();
                                SingletonMonoBehaviour<ItemShop>.instance.CloseShop(false);
                                IsBuy = false;
                            });
                        });
                    }, delegate (int code, string error)
                    {
                        Debug.LogError("GAMELIB ERROR: code = " + code + " error = " + error);
                        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);
                        DialogManager.OpenDialogOneButton(
                            "購入機能停止中",
                            "現在、購入処理が利用できません。\n通信環境をご確認いただくか、\n利用可能になるまでしばらく時間を置いて下さい。\n(エラーコード：[code])\n\n引き続きソウルアームズをお楽しみ下さい。".Replace("[code]", code.ToString()),
                            "OK",
                            () =>
                            {
                                // 表示タイトル、表示メッセージ、ボタン表示文字列、ボタン押下時の処理
                                SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
                                DialogManager.Close();
                                SingletonMonoBehaviour<ItemShop>.instance.CloseShop(false);
                                IsBuy = false;
                            });
                    });
                    // Runs right after the requests above are started, so the success dialog
                    // closes before they answer.
                    DialogManager.Close();
                };

                // OK and the back action both call ReturnShop, so any way of leaving the dialog
                // reloads the shop.
                DialogManager.OpenDialogOneButton(
                    "購入成功",
                    text,
                    "OK",
                    ReturnShop,
                    ReturnShop
                );
                // The first completed purchase sets FIRST_AGE_CONFIRM to 1 and saves it, which
                // moves later unknown-age checks from first-time age confirmation to parental
                // consent or age input.
                if (PlayerPrefs.GetInt("FIRST_AGE_CONFIRM", 0) == 0)
                {
                    PlayerPrefs.SetInt("FIRST_AGE_CONFIRM", 1);
                    PlayerPrefs.Save();
                }
                // Blocker off while the success dialog waits for input; ReturnShop controls what
                // happens next.
                SingletonExecInEdit<UiManager>.instance.SetWaitBlocker(false, 0.5f);
            }, delegate ()
            {
                // The order was submitted but user data failed to reload; the message asks the
                // user to check later whether the item arrived and shows the ApiUserData error
                // code.
                SingletonExecInEdit<UiManager>.instance.SetWaitBlocker(false, 0.5f);
                SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);
                DialogManager.OpenDialogOneButton(
                    "購入処理エラー",
                    "購入結果処理に失敗しました。\n時間を置いてアイテムが付与されているかご確認ください。\n(エラーコード:[code])\n\n引き続きソウルアームズをお楽しみ下さい。".Replace("[code]", api.GetErrorCode().ToString()),
                    "OK",
                    () =>
                    {
                        // 表示タイトル、表示メッセージ、ボタン表示文字列、ボタン押下時の処理
                        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
                        DialogManager.Close();
                        IsBuy = false;
                    },
                    () =>
                    {
                        // ソフトウェアキーボードのバックキーが押されたとき、(BackKey_Back_StopScene)ダイアログ表示外の領域がタッチされたときの処理
                        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
                        DialogManager.Close();
                        IsBuy = false;
                    }
                );
            });
        }, delegate (int code, string error)
        {
            // Submit failed: code 17100 is shown as a cancellation with its own title, and any
            // other code asks the user to refresh the history and shows the code. curOrder is not
            // cleared on this path.
            SingletonExecInEdit<UiManager>.instance.SetWaitBlocker(false, 0.5f);
            string text2 = "利用履歴画面やショップ画面で\n「履歴更新」ボタンをタップの上、最新の履歴をご確認下さい。\n(エラーコード:[code])".Replace("[code]", code.ToString());
            string title = "購入処理が中断されました";
            if (code == 17100)
            {
                text2 = "購入をキャンセルしました。";
                title = "購入中断";
            }

            DialogManager.OpenDialogOneButton(
                title,
                text2,
                "OK",
                () =>
                {
                    // 表示タイトル、表示メッセージ、ボタン表示文字列、ボタン押下時の処理
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
                    DialogManager.Close();
                    IsBuy = false;
                },
                () =>
                 {
                     // ソフトウェアキーボードのバックキーが押されたとき、ダイアログ表示外の領域がタッチされたときの処理
                     // 表示タイトル、表示メッセージ、ボタン表示文字列、ボタン押下時の処理
                     SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
                     DialogManager.Close();
                     IsBuy = false;
                 });
        });
    }
    /// <summary>
    /// アイテムがチケット用（モース石）の時用のダイアログを出す
    /// </summary>
    public void ShowTicketDialogue()
    {
        // Opens the ticket-product dialog for the current ticket state; only confirm actions that
        // call OnBuy go on to a purchase.
        Debug.LogError("ShowTicketDialogue gameObject.name = " + this.gameObject.name);

        // The blocker is turned on and a timed release is set at once, so the dialog can be used
        // after the delay.
        SingletonExecInEdit<UiManager>.instance.SetBlocker(true, false);

        SingletonExecInEdit<UiManager>.instance.SetWaitBlocker(false, 1.0f);

        // Reads the same ticket-type getter as TicketPurchasedDisplay, so the dialog matches the
        // button that opened it.
        switch (currentShopTicketType)
        {
            case ShopTicketType.not_have_ticket:
                // Without a ticket there is no validity data, so fixed placeholders (-1 and null)
                // go in place of days and end date; confirming runs OnBuy.
                DialogManager.OpenGameLibTicketDialog(
                   () =>
                   {
                       //1x2 SE関数にて change
                       SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                       DialogManager.Close();
                       OnBuy();
                   },
                   ShopTicketType.not_have_ticket,
                   this.data.shopTicket,
                   -1, // 今回は初回購入の時しか出さないので何でもOK
                   null // 今回は初回購入の時しか出さないので何でもOK
                   );
                break;
            case ShopTicketType.have_ticket_additional_purchase:
                // An extra purchase is allowed: the dialog shows the current ticket's valid days
                // and end time, and confirming runs OnBuy again.
                DialogManager.OpenGameLibTicketDialog(
                    () =>
                    {
                        //1x2 SE関数にて change
                        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                        DialogManager.Close();
                        OnBuy();
                    },
                    ShopTicketType.have_ticket_additional_purchase,
                    this.data.shopTicket,
                    data.ticket.ValidDays,
                    data.ticketEndDatetime
                    );
                break;
            case ShopTicketType.have_ticket_not_additional_purchase:
                // No extra purchase is allowed: the only action closes the dialog, clears IsBuy
                // and releases the blocker, so no order is started.
                DialogManager.OpenGameLibTicketDialog(
                    () =>
                    {
                        //1x2 SE関数にて change
                        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
                        DialogManager.Close();

                        IsBuy = false;
                        SingletonExecInEdit<UiManager>.instance.SetWaitBlocker(false, 0.5f);
                    },
                    ShopTicketType.have_ticket_not_additional_purchase,
                    this.data.shopTicket,
                    data.ticket.ValidDays,
                    data.ticketEndDatetime
                    );
                break;
            // Reached when the getter returns none; it logs and returns without opening a dialog.
            default:
                Debug.LogError("ShowTicketDialogue currentGachaTicketType is default");
                return;
        }
    }

    /// <summary>
    /// 現在のチケット情報から、適したShopTicketTypeを返却する関数。
    /// </summary>
    private ShopTicketType currentShopTicketType
    {
        // Maps the product's ticket data to a ShopTicketType; when data is null it also opens the
        // error dialog as a side effect of the read.
        get
        {
            ShopTicketType currentShopTicketType = ShopTicketType.none;

            // With no product, none is returned after the title-return dialog is opened.
            if (this.data == null)
            {
                Debug.LogError("parts_shop_buy data is null");
                ShopErrorDialog();
                return currentShopTicketType;
            }

            // No ticket gives not_have_ticket; AllowNextPurchase equal to 1 allows an extra
            // purchase, and any other value, such as 0, blocks it.
            if (this.data.ticket == null)
            {
                currentShopTicketType = ShopTicketType.not_have_ticket;
            }
            else if (this.data.ticket.AllowNextPurchase == 1)
            {
                currentShopTicketType = ShopTicketType.have_ticket_additional_purchase;
            }
            else
            {
                currentShopTicketType = ShopTicketType.have_ticket_not_additional_purchase;
            }

            if (currentShopTicketType == ShopTicketType.none)
            {
                Debug.LogError("parts_shop_buy ticketType is none");
                ShopErrorDialog();
                return currentShopTicketType;
            }

            return currentShopTicketType;

        }
    }

    /// <summary>
    /// ショップ表示にエラーがあったときに呼ばれる関数
    /// </summary>
    private void ShopErrorDialog()
    {
        // Both the OK button and the back action load the title scene, so the user cannot stay in
        // the shop after this dialog.
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);

        DialogManager.OpenDialogOneButton(
           "ショップ初期化エラー",
           "ショップの初期化に失敗しました。タイトルに戻ります。",
           "OK",
                            () =>
                            {
                                // 表示タイトル、表示メッセージ、ボタン表示文字列、ボタン押下時の処理
                                DialogManager.Close();

                                SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                                SceneManager.LoadTitleScene();
                            },
                            
                            () =>
                            {
                                // ソフトウェアキーボードのバックキーが押されたとき、ダイアログ表示外の領域がタッチされたときの処理
                                // 表示タイトル、表示メッセージ、ボタン表示文字列、ボタン押下時の処理
                                DialogManager.Close();

                                SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                                SceneManager.LoadTitleScene();
                            });
    }

}
