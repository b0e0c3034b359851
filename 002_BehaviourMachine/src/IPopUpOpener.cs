/// <summary>
/// An icon that opens a small description pop-up beside itself; GetPopup gives the one it opened.
/// </summary>
public interface IPopUpOpener
{
	parts_popup GetPopup();
}
