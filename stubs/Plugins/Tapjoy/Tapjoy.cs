// Stand-in for the Tapjoy SDK with its FiveRocks analytics (an ad and analytics service): connects at once on this machine, records what it is told and sends nothing; only the members the project calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public delegate void OnConnectSuccessHandler();
        public delegate void OnConnectFailureHandler();

        public static event OnConnectSuccessHandler OnConnectSuccess;
        public static event OnConnectFailureHandler OnConnectFailure;

        public static bool IsConnected { get; private set; }
        /// <summary>The key given to Connect, or null before it.</summary>
        public static string sdkKey;
        public static string userId;
        public static int userLevel;
        public static int userFriendCount;
        /// <summary>Every TrackEvent and TrackPurchase call, one line each: "event category name p1 p2 n1=v1 n2=v2 n3=v3" or "purchase product currency price campaign".</summary>
        public static readonly List<string> trackedCalls = new List<string>();

        static Tapjoy()
        {
            PlayerLoop.OnReset += () =>
            {
                IsConnected = false;
                sdkKey = userId = null;
                userLevel = userFriendCount = 0;
                trackedCalls.Clear();
            };
        }

        /// <summary>Connects on the next frame and raises OnConnectSuccess.</summary>
        public static void Connect(string sdkKey)
        {
            Tapjoy.sdkKey = sdkKey;
            Debug.Log("[Tapjoy] Connect " + sdkKey);
            PlayerLoop.Post(() =>
            {
                IsConnected = true;
                OnConnectSuccess?.Invoke();
            });
        }

        public static void SetUserID(string userId) { Tapjoy.userId = userId; Debug.Log("[Tapjoy] SetUserID " + userId); }
        public static void SetUserLevel(int userLevel) { Tapjoy.userLevel = userLevel; Debug.Log("[Tapjoy] SetUserLevel " + userLevel); }
        public static void SetUserFriendCount(int friendCount) { userFriendCount = friendCount; Debug.Log("[Tapjoy] SetUserFriendCount " + friendCount); }

        public static void TrackEvent(string category, string name, string parameter1, string parameter2,
            string value1Name, long value1, string value2Name, long value2, string value3Name, long value3)
        {
            trackedCalls.Add("event " + category + " " + name + " " + parameter1 + " " + parameter2
                + " " + value1Name + "=" + value1 + " " + value2Name + "=" + value2 + " " + value3Name + "=" + value3);
            Debug.Log("[Tapjoy] Track" + trackedCalls[trackedCalls.Count - 1]);
        }

        public static void TrackPurchase(string productId, string currencyCode, double price, string campaignId = null)
        {
            trackedCalls.Add("purchase " + productId + " " + currencyCode + " " + price.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + campaignId);
            Debug.Log("[Tapjoy] Track" + trackedCalls[trackedCalls.Count - 1]);
        }
    }
}
