using System.Collections.Generic;

/// <summary>
/// Handles the news page's script callbacks, as SNSTools does for sharing.
/// </summary>
public class NewsTools
{
	/// <summary>
	/// A "read_information" event from the news page records the news id as seen in NewsHistory.
	/// </summary>
	public static void OnReadInformation(Dictionary<string, object> data)
	{
		if (data.ContainsKey("event") && CollectionUtils.GetString(data, "event").Contains("read_information"))
		{
			Dictionary<string, object> parameters = (Dictionary<string, object>)data["params"];
			NewsHistory.instance.Addlog(int.Parse(CollectionUtils.GetString(parameters, "id")));
		}
	}
}
