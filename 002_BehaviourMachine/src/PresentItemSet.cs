using UnityEngine;

/// <summary>
/// One plate of the present box (parts_body_present_box): the present's icon, name, count,
/// message and time limit, and a button that receives this one present. On the history page the
/// plate shows the receive date and has no button.
/// </summary>
public class PresentItemSet : MonoBehaviour
{
	public UILabel itemName;
	public UILabel itemNum;
	public UILabel itemComment;
	public UILabel itemLimit;
	public parts_all_icon cardIcon;
	public UIButton receiveButton;
	public GameObject receivedMark;

	public parts_body_present_box _PartsBodyPresentBox;

	/// <summary>t_user_present.id of the present shown.</summary>
	public int itemId;

	private bool received;
	private bool rireki;

	void Start()
	{
		if (receiveButton != null)
		{
			receiveButton.SetOnClick(OnClickReceive);
		}
	}

	public void SetItemId(int id)
	{
		itemId = id;
	}

	public void SetItemName(int commodity_type, int commodity_id, string param)
	{
		if (itemName != null)
		{
			itemName.text = GetIconAndName.GetItemName(commodity_type, commodity_id);
		}
		if (cardIcon == null)
		{
			cardIcon = GetComponentInChildren<parts_all_icon>();
		}
		if (cardIcon != null)
		{
			cardIcon.SetCommodity(commodity_type, commodity_id, string.Empty);
		}
	}

	public void SetItemNum(int num)
	{
		if (itemNum != null)
		{
			itemNum.text = "x" + num.ToString();
		}
	}

	public void SetItemComment(string message)
	{
		if (itemComment != null)
		{
			itemComment.text = message;
		}
	}

	/// <summary>
	/// Shows the date: the receive limit, none for a present that is never deleted (non_delete
	/// set), or the receive date on the history page (non_delete 10).
	/// </summary>
	public void SetItemLimit(string date, int non_delete)
	{
		if (itemLimit == null)
		{
			return;
		}
		if (non_delete == 10)
		{
			itemLimit.text = "受取日時：" + date;
		}
		else if (non_delete != 0 || string.IsNullOrEmpty(date))
		{
			itemLimit.text = "受取期限：なし";
		}
		else
		{
			itemLimit.text = "受取期限：" + date;
		}
	}

	/// <summary>
	/// A history plate: the present was received already, so no button.
	/// </summary>
	public void SetRirekiPlate()
	{
		rireki = true;
		if (receiveButton != null)
		{
			receiveButton.gameObject.SetActive(false);
		}
		if (receivedMark != null)
		{
			receivedMark.SetActive(false);
		}
	}

	/// <summary>
	/// The present cannot be received (any more): the button stays off.
	/// </summary>
	public void SetItemButtonReceived()
	{
		received = true;
		if (receiveButton != null)
		{
			receiveButton.SetDisable(true);
		}
		if (receivedMark != null && !rireki)
		{
			receivedMark.SetActive(true);
		}
	}

	/// <summary>
	/// Takes clicks again, unless the present can no longer be received.
	/// </summary>
	public void SetItemEnabledTrue()
	{
		if (receiveButton != null && !received)
		{
			receiveButton.SetDisable(false);
		}
	}

	/// <summary>
	/// Stops clicks, while a receive request runs.
	/// </summary>
	public void SetItemEnabledFalse()
	{
		if (receiveButton != null)
		{
			receiveButton.SetDisable(true);
		}
	}

	public void OnClickReceive()
	{
		if (received || rireki || _PartsBodyPresentBox == null)
		{
			return;
		}
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
		SetItemEnabledFalse();
		_PartsBodyPresentBox.GetPushButtonItemId(itemId, () => {
			SetItemButtonReceived();
			SingletonMonoBehaviour<PresentTownLabel>.instance.SetPresentTownLabel();
		}, SetItemEnabledTrue);
	}
}
