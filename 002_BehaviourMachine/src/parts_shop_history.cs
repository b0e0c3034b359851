/*
 * Renders one purchase-history row: it reformats the transaction timestamp, shortens long reason
 * text and shows the paid and free amounts with explicit signs.
 */
using System;
using QuaviNex;

public class parts_shop_history : UIParts2 
{
	public void setHistoryData(Transaction history_data)
	{
        // A "T" becomes a space and anything from "+" onward is cut, so the offset is dropped
        // rather than applied; ParseExact throws unless the rest matches yyyy-MM-dd HH:mm:ss.
        string date_str = history_data.getDate();
        if (date_str.Contains("T"))
        {
            date_str = date_str.Replace("T", " ");
        }
        if (date_str.Contains("+"))
        {
            date_str = date_str.Substring(0, date_str.IndexOf("+")).Replace("+", string.Empty);
        }

        DateTime dt = DateTime.ParseExact(date_str, "yyyy-MM-dd HH:mm:ss", null);

		_UILabelDic["lbl_Day_01"].text = dt.ToString("yyyy/MM/dd HH:mm");

		string reason = history_data.getReason();
		// A reason longer than 23 characters keeps its first 22 characters plus "...".
		if (reason.Length > 23)
		{
			reason = reason.Substring (0, 22);
			reason += "...";
		}
		_UILabelDic ["lbl_Contents_01"].text = reason;


        int buy_val = history_data.getCharge();
        int present_val = history_data.getFree();
		
		// The format "+0;-0;0" shows 5 as +5, -5 as -5 and zero as 0.
		_UILabelDic["lbl_Buy_Val_01"].text = buy_val.ToString("+0;-0;0");
		_UILabelDic["lbl_Present_Val_01"].text = present_val.ToString("+0;-0;0");
	}
}
