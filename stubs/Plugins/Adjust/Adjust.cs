// Stand-in for the Adjust attribution SDK (an analytics service): records the configuration and the events it is given and sends nothing; only the members the project calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
    public enum AdjustEnvironment { Sandbox, Production }

    /// <summary>Where an install came from; the stand-in never receives one, so the attribution callback is not raised.</summary>
    public class AdjustAttribution
    {
        public string trackerName;
        public string trackerToken;
        public string network;
        public string campaign;
        public string adgroup;
        public string creative;
    }

    public class AdjustConfig
    {
        public string appToken;
        public AdjustEnvironment environment;
        public Action<AdjustAttribution> attributionChangedDelegate;

        public AdjustConfig(string appToken, AdjustEnvironment environment)
        {
            this.appToken = appToken;
            this.environment = environment;
        }

        public void setAttributionChangedDelegate(Action<AdjustAttribution> attributionChangedDelegate, string sceneName = "Adjust")
        {
            this.attributionChangedDelegate = attributionChangedDelegate;
        }
    }

    public class AdjustEvent
    {
        public string eventToken;
        public double? revenue;
        public string currency;

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }

        public void setRevenue(double amount, string currency)
        {
            revenue = amount;
            this.currency = currency;
        }
    }

    public static class Adjust
    {
        /// <summary>The configuration given to start, or null before it.</summary>
        public static AdjustConfig startedConfig;
        /// <summary>Every event tracked, in order.</summary>
        public static readonly List<AdjustEvent> trackedEvents = new List<AdjustEvent>();

        static Adjust()
        {
            PlayerLoop.OnReset += () => { startedConfig = null; trackedEvents.Clear(); };
        }

        public static void start(AdjustConfig config)
        {
            startedConfig = config;
            Debug.Log("[Adjust] start appToken=" + config.appToken + " environment=" + config.environment + " attributionDelegate=" + (config.attributionChangedDelegate != null));
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            trackedEvents.Add(adjustEvent);
            Debug.Log("[Adjust] trackEvent " + adjustEvent.eventToken + (adjustEvent.revenue.HasValue
                ? " revenue=" + adjustEvent.revenue.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + adjustEvent.currency : ""));
        }
    }
}
