using UnityEngine;
using com.adjust.sdk;

/// <summary>
/// Starts install-attribution tracking once, from this component's Start.
/// </summary>
public class AdjustInitializer : MonoBehaviour {

	void Start ()
    {
        AdjustConfig config = new AdjustConfig(
            "YOUR_ADJUST_APP_TOKEN",     // app token adjust (unity이란 app 등록시 나오는 app token값 입력)
            AdjustEnvironment.Production // environment AdjustEnvironment.Production or AdjustEnvironment.Sandbox
        );

        // Set delegate for change tracking.
        config.setAttributionChangedDelegate(attributionChangedDelegate, "Adjust");

        // Set configuration.
        Adjust.start(config);
    }

    // Delegate for change tracking.
    public void attributionChangedDelegate(AdjustAttribution attribution)
    {
        // Track attribution properties when they change.
        if (attribution.trackerName != null) {
        }
        if (attribution.trackerToken != null) {
        }
        if (attribution.network != null) {
        }
        if (attribution.campaign != null) {
        }
        if (attribution.adgroup != null) {
        }
        if (attribution.creative != null) {
        }
    }

}
