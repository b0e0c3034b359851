// Stand-in for the HockeyApp crash-report SDK (a crash-report service): components that keep their settings and send nothing; only the members the project calls.
using UnityEngine;

public class HockeyAppAndroid : MonoBehaviour
{
    public string appID;
    public string packageID;
    public string serverURL;
    public bool exceptionLogging;
    public bool autoUpload;
    public bool updateManager;
}

public class HockeyAppIOS : MonoBehaviour
{
}
