// Stand-in for Photon PUN 1 (a game's servers, answered on this machine): network views and RPCs delivered to this client's scripts; only the members the project calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Photon
{
    /// <summary>A script base that finds the PhotonView on its object.</summary>
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        private PhotonView pvCache;

        public PhotonView photonView
        {
            get
            {
                if (pvCache == null) pvCache = GetComponent<PhotonView>();
                return pvCache;
            }
        }
    }
}

public class PhotonView : Photon.MonoBehaviour
{
    private int id;

    /// <summary>The view's network id; a view not made by PhotonNetwork.Instantiate gets a scene id the first time it is read.</summary>
    public int viewID
    {
        get
        {
            if (id == 0) id = PhotonNetwork.AllocateSceneViewID();
            return id;
        }
        set { id = value; }
    }

    /// <summary>The actor number of the owning player; 0 for a scene object (owned by the room).</summary>
    public int ownerId;
    public object[] instantiationData;

    public int OwnerActorNr
    {
        get { return ownerId; }
    }

    public PhotonPlayer owner
    {
        get { return PhotonNetwork.FindPlayer(ownerId); }
    }

    public bool isMine
    {
        get { return (ownerId != 0 && ownerId == PhotonNetwork.player.ID) || (ownerId == 0 && PhotonNetwork.isMasterClient); }
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.inRoom)
        {
            Debug.LogWarning("RPC \"" + methodName + "\" not sent: the client is not in a room.");
            return;
        }
        bool toMe = target == PhotonTargets.All || target == PhotonTargets.AllBuffered || target == PhotonTargets.AllViaServer
            || target == PhotonTargets.AllBufferedViaServer || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient);
        if (!toMe) return;
        if (target == PhotonTargets.AllViaServer || target == PhotonTargets.AllBufferedViaServer)
            PhotonNetwork.Answer(() => { if (this != null) ExecuteRpc(methodName, parameters); });
        else
            ExecuteRpc(methodName, parameters);
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        if (!PhotonNetwork.inRoom)
        {
            Debug.LogWarning("RPC \"" + methodName + "\" not sent: the client is not in a room.");
            return;
        }
        if (targetPlayer != null && targetPlayer == PhotonNetwork.player) ExecuteRpc(methodName, parameters);
    }

    /// <summary>Calls the method of that name on every script of this object: those marked [PunRPC] first, any of that name when none is marked; a trailing PhotonMessageInfo parameter gets one.</summary>
    private void ExecuteRpc(string methodName, object[] parameters)
    {
        object[] args = parameters ?? new object[0];
        var targets = new List<KeyValuePair<UnityEngine.MonoBehaviour, MethodInfo>>();
        bool marked = false;
        foreach (var script in GetComponents<UnityEngine.MonoBehaviour>())
        {
            for (Type t = script.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != methodName || !Fits(m, args)) continue;
                    bool isRpc = m.IsDefined(typeof(PunRPC), true);
                    if (isRpc && !marked)
                    {
                        targets.RemoveAll(x => !x.Value.IsDefined(typeof(PunRPC), true));
                        marked = true;
                    }
                    if (isRpc || !marked) targets.Add(new KeyValuePair<UnityEngine.MonoBehaviour, MethodInfo>(script, m));
                }
        }
        if (targets.Count == 0)
        {
            Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" that takes " + args.Length + " argument(s).");
            return;
        }
        var info = new PhotonMessageInfo(PhotonNetwork.player, Time.realtimeSinceStartup, this);
        foreach (var target in targets)
        {
            object[] callArgs = args;
            if (target.Value.GetParameters().Length == args.Length + 1)
            {
                callArgs = new object[args.Length + 1];
                args.CopyTo(callArgs, 0);
                callArgs[args.Length] = info;
            }
            try { target.Value.Invoke(target.Key, callArgs); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target.Key); }
        }
    }

    private static bool Fits(MethodInfo m, object[] args)
    {
        ParameterInfo[] ps = m.GetParameters();
        int n = ps.Length;
        if (n == args.Length + 1 && ps[n - 1].ParameterType == typeof(PhotonMessageInfo)) n--;
        else if (n != args.Length) return false;
        for (int i = 0; i < n; i++)
        {
            Type p = ps[i].ParameterType;
            if (args[i] == null ? p.IsValueType && Nullable.GetUnderlyingType(p) == null : !p.IsInstanceOfType(args[i])) return false;
        }
        return true;
    }
}
