/// <summary>
/// Shows a banner by passing a URL to its DownloadImage and starting the load.
/// </summary>
public class parts_banner_tex : UIParts2
{
	public DownloadImage _DownloadImage;

	public UIConnecter _UIConnecter;

	public void SetBanner(string aUrl)
	{
		this._DownloadImage.SetImagePath(aUrl);
		this._DownloadImage.LoadStart(null);
	}
}
