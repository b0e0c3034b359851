/*
 * Prefixes PlayerPrefs string keys with UuIdManager.instance.uuid and a colon whenever that
 * instance exists, so a value written before it exists is read back only under the bare key.
 */
using UnityEngine;

public class PlayerPrefsEx
{


	public static void SetString(string key, string vol)
	{
		if(UuIdManager.instance!=null)
		{
			PlayerPrefs.SetString(UuIdManager.instance.uuid+":"+key,vol);
		}
		else
		{
			PlayerPrefs.SetString(key,vol);		
		}
	}

	public static string GetString(string key, string vol = "")
	{
		if(UuIdManager.instance!=null)
		{
			return PlayerPrefs.GetString(UuIdManager.instance.uuid+":"+key,vol);
		}
		else
		{
			return PlayerPrefs.GetString(key,vol);		
		}
        
    }

  


}
