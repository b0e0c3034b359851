/// <summary>
/// Fills an arena departure dialog with the ticket cost, the area and quest names, and the ticket
/// count before and after departure. Each label is looked up in _UILabelDic on the first SetBody
/// call and reused after that. The location value is only stored here, and a child locationIconList
/// receives it one frame after the first update.
/// </summary>
public class dialog_body_arena_departure : UIParts2
{
	private UILabel useTicketLabel;
	private UILabel areaLabel;
	private UILabel questLabel;
	private int locationName;
	private UILabel beforeTicketLabel;
	private UILabel afterTicketLabel;

	public void SetBody( int useTicket, int beforTicketNum, string areaName, string questName , int locationName )
	{
		this.locationName = locationName;

		if( useTicketLabel == null )
		{
			useTicketLabel = _UILabelDic[ "lbl_use_ticket" ];
		}
		
		if( areaLabel == null )
		{
			areaLabel = _UILabelDic[ "lbl_AreaName" ];
		}
		
		if( questLabel == null )
		{
			questLabel = _UILabelDic[ "lbl_QuestName" ];
		}

		if( beforeTicketLabel == null )
		{
			beforeTicketLabel = _UILabelDic[ "lbl_PlayerTicket" ];
		}

		if( afterTicketLabel == null )
		{
			afterTicketLabel = _UILabelDic[ "lbl_UseTicket" ];
		}
		
		useTicketLabel.text = useTicket.ToString();
		areaLabel.text = areaName;
		questLabel.text = questName;
		beforeTicketLabel.text = beforTicketNum.ToString();
		// Nothing clamps the remainder: with 5 tickets held and a cost of 2 it shows 3, and with a
		// cost of 7 it shows -2.
		afterTicketLabel.text = ( beforTicketNum - useTicket  ).ToString();
	}

	protected override void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun ();

		// The icon list reads locationName when the delayed callback runs. A SetBody call made
		// before that frame therefore decides which icon appears.
		StartCoroutine( Util.WaitFrame( () =>
		                               {
			locationIconList iconList = GetComponentInChildren<locationIconList>();
			
			if( iconList != null )
			{
				iconList.SetLocationIcon( locationName );
			}
		}));
	}
}
