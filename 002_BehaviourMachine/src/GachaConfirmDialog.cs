/*
 * Fills a gacha confirmation dialog from an MGachaTerm. One of the three Set*Message methods
 * writes the name, description, price per draw and held currency into the labels. It also sets the
 * affordable draw count, which is held currency divided by price with integer division and capped
 * at 10 for both the label and _Times, and shows or hides the multi-draw button. A Set* call must
 * come before the confirm handlers, because OnConfirmedOne reads _Times and ShowValidatedDialog
 * reads the stored term. When _Times is 0, a one-draw confirm opens a shortfall alert instead, and
 * closing that alert also hides this dialog.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class GachaConfirmDialog : BaseDialogEffect
{
    public UILabel _GachaNameLbl;
    public UILabel _DescriptionLbl;
    public UILabel _PricePerOneLbl;
    public UILabel _PossessNumLbl;
    public UILabel _GachableNumLbl;
    public UISprite _CommoditySp;
    public UIButton _RunOneBtn;
    public UIButton _RunMultiBtn;
    /// <summary>
    /// Copied from the term's gacha_id by each Set* call.
    /// </summary>
    public int _GachaID;
    public int _Times = 1;
    public int _consecutive { get { return _Times; } set { _Times = value; } } // draws chosen on the gacha screen
    /// <summary>
    /// Set by SetChargeMessage and SetFreeMessage; SetInfoMessage leaves it as it was.
    /// </summary>
    public bool _ByTicket;
    public Panel_Gacha _Panel_Gacha;
    /// <summary>
    /// The term from the last Set* call; ShowValidatedDialog switches on its commodity_type to
    /// build the shortfall text.
    /// </summary>
    MGachaTerm _GachaTermData;
    Panel_Dialog_Alert _Panel_Dialog_Alert;

    protected override void Awake()
    {
        base.Awake();
    }

    public void SetChargeMessage(MGachaTerm gacha_term)
    {
        _GachaTermData = gacha_term;
        int gachableNum = 0;
        TUserGachaTicket t_user_gacha_ticket = gacha_term.GetUserGachaTicket();

        _GachaNameLbl.text = gacha_term.name;
        _DescriptionLbl.text = gacha_term.about_1;
        _PricePerOneLbl.text = gacha_term.commodity_num.ToString();
        _GachaID = gacha_term.gacha_id;

        // Tickets are used only when the user holds at least one draw's worth; a ticket record
        // below ticket_num falls back to diamonds. Example: 25 held at ticket_num 10 gives 25 / 10
        // = 2 draws, so the label reads "2".
        if (t_user_gacha_ticket != null &&
            t_user_gacha_ticket.num >= gacha_term.ticket_num)
        {
            gachableNum = t_user_gacha_ticket.num / gacha_term.ticket_num;
            _PossessNumLbl.text = t_user_gacha_ticket.num.ToString("N0");
            // The label is capped at 10, so 13 affordable draws shows "10".
            _GachableNumLbl.text = (10 > gachableNum) ? gachableNum.ToString() : "10";
            _ByTicket = true;
            _CommoditySp.spriteName = "icon_coin";
        }
        else
        {
            // Example: 3500 diamonds at 300 per draw gives 11 draws; the label shows "10" and
            // _Times below also becomes 10.
            gachableNum = UserDataManagerBase.t_user.dia_all / gacha_term.commodity_num;
            _PossessNumLbl.text = UserDataManagerBase.t_user.dia_all.ToString("N0");
            _GachableNumLbl.text = (10 > gachableNum) ? gachableNum.ToString() : "10";
            _ByTicket = false;
            _CommoditySp.spriteName = "icon_coin2";
        }

        // The multi button shows only when two or more draws are affordable.
        if (gachableNum > 1)
        {
			// Same 10 cap as the count label, so _Times stays between 2 and 10 in this branch.
			_Times = (gachableNum > 10) ? 10 : gachableNum;
            _RunMultiBtn.gameObject.SetActive(true);
        }
        else if(gachableNum == 1)
        {
			_Times = 1;
            _RunMultiBtn.gameObject.SetActive(false);
        }
        else
        {
			// A _Times of 0 makes OnConfirmedOne open the shortfall alert instead of going on.
			_Times = 0;
            _RunMultiBtn.gameObject.SetActive(false);
        }
    }

    public void SetInfoMessage(MGachaTerm gacha_term)
    {
        _GachaTermData = gacha_term;
        int gachableNum = 0;
        int currentCommodityNum = 0;
        _GachaNameLbl.text = gacha_term.name;
        _DescriptionLbl.text = gacha_term.about_1;
        _PricePerOneLbl.text = gacha_term.commodity_num.ToString();
        _GachaID = gacha_term.gacha_id;
        // Picks the held amount by currency type, and DIAMOND and COUPON both read dia_all. An
        // unknown type throws after the name, description and price labels are already written.
        switch (gacha_term.commodity_type)
        {
            case (int)GachaCommodityType.GACHA_POINT:
                currentCommodityNum = UserDataManagerBase.t_user.gachap;
                _CommoditySp.spriteName = "icon_coin";
                break;
            case (int)GachaCommodityType.EVENT_POINT:
                currentCommodityNum = UserDataManagerBase.t_user.eventp;
                _CommoditySp.spriteName = "icon_coin2";
                break;
            case (int)GachaCommodityType.DIAMOND:
            case (int)GachaCommodityType.COUPON:
                currentCommodityNum = UserDataManagerBase.t_user.dia_all;
                _CommoditySp.spriteName = "icon_coin2";
                break;
            // The holding is found by matching ticket_id; with no ticket list or no match it stays
            // 0. It is then divided by commodity_num like the other currencies.
            case (int)GachaCommodityType.GACHA_TICKET:
                currentCommodityNum = 0;
                if (UserDataManagerBase.t_user_gacha_ticket != null)
                {
                    foreach (TUserGachaTicket userGachaTicket in UserDataManagerBase.t_user_gacha_ticket)
                    {
                        if (userGachaTicket.ticket_id == gacha_term.ticket_id)
                        {
                            currentCommodityNum = userGachaTicket.num;
                            break;
                        }
                    }
                }
                _CommoditySp.spriteName = "icon_coin2";
                break;
            default:
                throw new UnityException("unknown commodity type.");
        }

        // 現在の所持数 / 引くのに必要な数
        gachableNum = currentCommodityNum / gacha_term.commodity_num;
        // 引ける回数が1以上であればtrue
        bool isHoldMagic = (gachableNum > 0);
		// gacha_id が4ならfalse. そうでなければ、trueを返す
		bool isConsecutiveDefaultOn = (gacha_term.gacha_id == 4) ? false : true;
		// 2回以上引けるか
		bool isConsecutiveActive = (gachableNum > 1);

        // Same 10 cap on the shown count as the other Set* methods.
        _GachableNumLbl.text = (10 > gachableNum) ? gachableNum.ToString() : "10";
        _PossessNumLbl.text = currentCommodityNum.ToString("N0");

		// With no affordable draw, _Times becomes 0 and the multi button keeps the state a
		// previous call left. Otherwise any gacha except id 4 shows the multi button even at one
		// draw, with _Times equal to that count. For id 4 the button needs two or more draws; for
		// example, id 4 with 1 draw takes the last branch, giving _Times 1 and a hidden button.
		if (isHoldMagic == false)
		{
			_Times = 0;
		}
		else if (isConsecutiveDefaultOn == true || isConsecutiveActive == true)
		{
			// 連続で引ける上限を超えていない場合は、gachableNum
			// 連続で引ける上限を超えている場合は、constやMainConfigに定数がなかったので、決めうち
            _Times = (gachableNum > 10) ? 10 : gachableNum;
            _RunMultiBtn.gameObject.SetActive(true);
		}
        else
        {
            _Times = 1;
            _RunMultiBtn.gameObject.SetActive(false);
        }
    }

    public void SetFreeMessage(MGachaTerm gacha_term)
    {
        _GachaTermData = gacha_term;
        int gachableNum = 0;
        _GachaNameLbl.text = gacha_term.name;
        _DescriptionLbl.text = gacha_term.about_1;
        _PricePerOneLbl.text = gacha_term.commodity_num.ToString();
        _GachaID = gacha_term.gacha_id;

        // Only three currencies are accepted here; COUPON or GACHA_TICKET terms throw. _ByTicket
        // is always false on this path.
        switch (gacha_term.commodity_type)
        {
            case (int)GachaCommodityType.GACHA_POINT:
                gachableNum = UserDataManagerBase.t_user.gachap / gacha_term.commodity_num;
                _PossessNumLbl.text = UserDataManagerBase.t_user.gachap.ToString("N0");
                _GachableNumLbl.text = (10 > gachableNum) ? gachableNum.ToString() : "10";
                _ByTicket = false;
                _CommoditySp.spriteName = "icon_coin3large";
                break;
            case (int)GachaCommodityType.EVENT_POINT:
                gachableNum = UserDataManagerBase.t_user.eventp / gacha_term.commodity_num;
                _PossessNumLbl.text = UserDataManagerBase.t_user.eventp.ToString("N0");
                _GachableNumLbl.text = (10 > gachableNum) ? gachableNum.ToString() : "10";
                _ByTicket = false;
                _CommoditySp.spriteName = "icon_coin3large";
                break;
            case (int)GachaCommodityType.DIAMOND:
                gachableNum = UserDataManagerBase.t_user.dia_all / gacha_term.commodity_num;
                _PossessNumLbl.text = UserDataManagerBase.t_user.dia_all.ToString("N0");
                _GachableNumLbl.text = (10 > gachableNum) ? gachableNum.ToString() : "10";
                _ByTicket = false;
                _CommoditySp.spriteName = "icon_coin3large";
                break;
            default:
                throw new UnityException("unknown commodity type.");
        }

        // Same _Times and multi-button rule as SetChargeMessage: 2 to 10 shows the button, 1 or 0
        // hides it.
        if (gachableNum > 1)
        {
			_Times = (gachableNum > 10) ? 10 : gachableNum;
            _RunMultiBtn.gameObject.SetActive(true);
        }
        else if (gachableNum == 1)
        {
			_Times = 1;
            _RunMultiBtn.gameObject.SetActive(false);
        }
        else
        {
            _Times = 0;
            _RunMultiBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reached from OnConfirmedOne when _Times is 0; the shortfall is the price of one draw minus
    /// the amount held. Example: price 300 with 120 diamonds gives 180. For COUPON or ticket terms
    /// no case matches and the message stays null.
    /// </summary>
    void ShowValidatedDialog()
    {
        string message = null;

        MGachaTerm gacha = _GachaTermData;
        TUser user = UserDataManagerBase.t_user;
        int lackNum = 0;
        switch (_GachaTermData.commodity_type)
        {
            case (int)GachaCommodityType.DIAMOND:
                lackNum = gacha.commodity_num - user.dia_all;
                message = "ダイヤがあと" + lackNum.ToString() + "個必要です";
                break;
            case (int)GachaCommodityType.GACHA_POINT:
                lackNum = gacha.commodity_num - user.gachap;
                message = "ガチャポイントがあと" + lackNum.ToString() + "Pt必要です";
                break;
            case (int)GachaCommodityType.EVENT_POINT:
                lackNum = gacha.commodity_num - user.eventp;
                message = "討伐ポイントがあと" + lackNum.ToString() + "Pt必要です";
                break;
        }
        _Panel_Dialog_Alert.SetMessage(message);
        _Panel_Dialog_Alert.Show();

        // Closing the alert also hides this dialog, so the user returns past both.
        _Panel_Dialog_Alert.setCloseCallBack(() =>
        {
            Hide();
        });
    }

    /// <summary>
    /// The only guard is _Times; any nonzero value goes on to the equipment step below.
    /// </summary>
    public void OnConfirmedOne()
    {
        if (_Times == 0)
        {
            ShowValidatedDialog();
            return;
        }

        // Calls ShallowCopy on each entry of t_user_equip and stores the results in a local array
        // of the same length.
        TUserEquip[] backupEquips = new TUserEquip[UserDataManagerBase.t_user_equip.Length];
        for (int i = 0; i < UserDataManagerBase.t_user_equip.Length; i++)
        {
            backupEquips[i] = (TUserEquip)UserDataManagerBase.t_user_equip[i].ShallowCopy();
        }
    }

    /// <summary>
    /// Unlike OnConfirmedOne, this handler has no _Times check.
    /// </summary>
    public void OnConfirmedMultiply()
    {
        TUserEquip[] backupEquips = new TUserEquip[UserDataManagerBase.t_user_equip.Length];
        for (int i = 0; i < UserDataManagerBase.t_user_equip.Length; i++)
        {
            backupEquips[i] = (TUserEquip)UserDataManagerBase.t_user_equip[i].ShallowCopy();
        }
    }

    /// <summary>
    /// Restores _Times to 1 and _ByTicket to false; the next Set* call overwrites _Times again.
    /// </summary>
    public void _Reset() { _Times = 1; _ByTicket = false; }

    public void OnClose()
    {
        Hide();
    }
}
