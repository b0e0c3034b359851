/// <summary>
/// The ALERT_CONFIRM_OPTION setting: above Off the purchase alert is confirmed.
/// </summary>
public enum AlertConfirmOption
{
	Off = 0,
	On = 1,
}
