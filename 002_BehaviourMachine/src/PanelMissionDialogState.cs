/// <summary>
/// Which panel mission dialog dialog_body_panelmission_info shows.
/// </summary>
public enum PanelMissionDialogState
{
	panelSelectOneButton,
	panelSelectTwoButton,
	panelClear,
	panelFullComplete,
}
