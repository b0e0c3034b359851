// Stand-in for the Lobi community SDK (a sign-in and community service): nobody is signed in, sign-up answers with an error and the account is never bound; records what it is asked and opens nothing; only the members the project calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Kayac.Lobi.SDK
{
    /// <summary>Receives the SDK's answers and hands them to the actions the game set.</summary>
    public class LobiEventReceiver
    {
        public static LobiEventReceiver Instance { get; } = new LobiEventReceiver();

        public Action<bool> IsBoundWithLobiAccountAction;
    }

    public static class LobiCoreBridge
    {
        /// <summary>Every call made to the Lobi bridges, in order, e.g. "SignupWithBaseName name".</summary>
        public static readonly List<string> calls = new List<string>();

        /// <summary>Records a call and writes it to the log.</summary>
        internal static void Record(string call)
        {
            calls.Add(call);
            Debug.Log("[Lobi] " + call);
        }

        static LobiCoreBridge()
        {
            PlayerLoop.OnReset += () => calls.Clear();
        }

        public static bool IsSignedIn()
        {
            LobiCoreBridge.Record("IsSignedIn");
            return false;
        }

        /// <summary>Would open Lobi's account-binding screen; there is none, so nothing is bound.</summary>
        public static void BindToLobiAccount()
        {
            LobiCoreBridge.Record("BindToLobiAccount");
        }
    }

    public static class LobiCoreAPIBridge
    {
        /// <summary>Answers on the next frame through LobiEventReceiver.Instance.IsBoundWithLobiAccountAction: not bound.</summary>
        public static void IsBoundWithLobiAccount()
        {
            LobiCoreBridge.Record("IsBoundWithLobiAccount");
            PlayerLoop.Post(() => LobiEventReceiver.Instance.IsBoundWithLobiAccountAction?.Invoke(false));
        }

        /// <summary>Answers on the next frame by sending callbackMethodName to the game object named gameObjectName, with an error text: the service cannot be reached.</summary>
        public static void SignupWithBaseName(string gameObjectName, string callbackMethodName, string baseName, string encryptedExternalId, string iv)
        {
            LobiCoreBridge.Record("SignupWithBaseName " + gameObjectName + "." + callbackMethodName + " baseName=" + baseName + " encryptedExternalId=" + encryptedExternalId + " iv=" + iv);
            PlayerLoop.Post(() =>
            {
                GameObject receiver = GameObject.Find(gameObjectName);
                if (receiver != null)
                    receiver.SendMessage(callbackMethodName, "{\"error\":\"Lobi is not available\"}", SendMessageOptions.DontRequireReceiver);
            });
        }
    }
}

/// <summary>The game-side bridge to Lobi's community screen.</summary>
public static class CommunityBridge
{
    /// <summary>Set by the game while an account is being moved to this device.</summary>
    public static bool IsMigration;

    /// <summary>Would open the official community screen; there is none, so it is only recorded.</summary>
    public static void OfficialCommunityHandler()
    {
        Kayac.Lobi.SDK.LobiCoreBridge.Record("OfficialCommunityHandler");
    }
}
