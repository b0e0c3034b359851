/*
 * Field-only record extending BaseModel; it declares no methods.
 */
using UnityEngine;

public class BaseTCampaignSerialList : BaseModel
{
	public string serial_code;
	public int use_once;
	public int campaign_id;
	public string used_at;
}
