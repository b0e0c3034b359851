// Stand-in for the HockeyApp crash-report SDK (a crash-report service): components that keep their settings, log them when started and send nothing; only the members the project calls.
using UnityEngine;

public class HockeyAppAndroid : MonoBehaviour
{
    public string appID;
    public string packageID;
    public string serverURL;
    public bool exceptionLogging;
    public bool autoUpload;
    public bool updateManager;

    /// <summary>The SDK starts when its object is enabled: the stand-in logs the settings it was given.</summary>
    void OnEnable()
    {
        Debug.Log("[HockeyApp] start appID=" + appID + " packageID=" + packageID + " serverURL=" + serverURL + " exceptionLogging=" + exceptionLogging
            + " autoUpload=" + autoUpload + " updateManager=" + updateManager);
    }
}

public class HockeyAppIOS : MonoBehaviour
{
}
