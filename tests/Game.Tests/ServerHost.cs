using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A world with the game-server stand-in running and the client signed in to it, as the start joins them:
/// the GameCoreRoot managers the HTTP job uses (GameApiManager with its blocker, HttpClient pointed at the server,
/// UuIdManager, UserDataManager switched on by UuIdManager), on a device registered on an earlier run.
/// </summary>
public abstract class ServerHost : Host
{
	protected readonly GameServer.Server Server;
	protected readonly string Uuid;

	protected ServerHost()
	{
		Server = new GameServer.Server(Path.Combine(DataDir, "server"));
		// The payment service issues the user id (X-UID) the game server knows the device by (as the start sets it).
		Server.UserIdOf = uuid => int.Parse(DeviceStandIn.DeviceState.XuidOf(uuid));
		Server.Start();

		new GameObject("DebFuncManager").AddComponent<DebFuncManager>();
		var root = new GameObject("GameCoreRoot");

		// GameApiManager with what its prefab holds: the input blocker (child 0 the develop label) and the
		// network indicator under it.
		var apiObject = new GameObject("GameApiManager");
		apiObject.transform.SetParent(root.transform, false);
		var blocker = new GameObject("Blocker");
		blocker.transform.SetParent(apiObject.transform, false);
		new GameObject("DevelopLabel").transform.SetParent(blocker.transform, false);
		var indicator = new GameObject("parts_network_access");
		indicator.SetActive(false);
		indicator.transform.SetParent(blocker.transform, false);
		indicator.AddComponent<parts_network_access>();
		var api = apiObject.AddComponent<GameApiManager>();
		typeof(GameApiManager).GetField("_GoBlocker", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(api, blocker);

		var http = new GameObject("HttpClient");
		http.transform.SetParent(root.transform, false);
		http.AddComponent<HttpClient>().SetForceDomain(Server.BaseUrl);

		// The device was registered on an earlier run: the SDK has authorised it and its uuid is in slot 0.
		GameLibHelper.Init();
		bool authorised = false;
		GameLibHelper.Authorize(() => authorised = true, (code, error) => throw new Exception("authorize failed: " + code));
		RunUntil(() => authorised);
		Uuid = GameLibHelper.getUUID();
		PlayerPrefs.SetString(UuIdManager.baseKey + "_0", Uuid);

		// UserDataManager sits switched off until UuIdManager has signed in (its _GoNext). Its current user
		// data is what the prefab's serialised field holds.
		UserDataManager.gReady = false;
		UserDataManager.gTrueDeviceEntry = false;
		var userData = new GameObject("UserDataManager");
		userData.SetActive(false);
		userData.transform.SetParent(root.transform, false);
		var userDataManager = userData.AddComponent<UserDataManager>();
		AsDeserialised(userDataManager._UserDataCur);
		UserData firstUp = userDataManager._UserDataUp;

		var uuidObject = new GameObject("UuIdManager");
		uuidObject.transform.SetParent(root.transform, false);
		var uuidManager = uuidObject.AddComponent<UuIdManager>();
		uuidManager._GoNext = userData;
		uuidManager._GoUuidUiRoot = new GameObject("UuidUiRoot");

		// Signed in: the X-UID is the user's id and the /user/data of the sign-in is applied (its parse replaces _UserDataUp).
		RunUntilReal(() => UserDataManager.gReady && userDataManager._UserDataUp != firstUp);
		Settle();
	}

	/// <summary>Runs frames until GameApiManager has marked itself idle (0.1 s after the last reply), so no reply of this
	/// world is still on its way to the main thread.</summary>
	protected static void Settle() => RunUntilReal(() => !GameApiManager.instance.ApiConnectingFlag);

	/// <summary>
	/// What Unity's serialiser makes of a prefab's [Serializable] field: no null string, array, list or
	/// [Serializable] class inside it (to its depth limit).
	/// </summary>
	static void AsDeserialised(object value, int depth = 0)
	{
		if (depth > 7) return;
		foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			if (f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField)))) continue;
			Type t = f.FieldType;
			bool serialisable = t.IsClass && !t.IsArray && t.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(UnityEngine.Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null;
			object v = f.GetValue(value);
			if (v == null)
			{
				if (t == typeof(string)) v = string.Empty;
				else if (t.IsArray && t.GetArrayRank() == 1) v = Array.CreateInstance(t.GetElementType(), 0);
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
				else if (serialisable) v = Activator.CreateInstance(t);
				if (v != null) f.SetValue(value, v);
			}
			if (v != null && serialisable) AsDeserialised(v, depth + 1);
		}
	}

	public override void Dispose()
	{
		Settle();
		Server.Stop();
		base.Dispose();
	}
}
