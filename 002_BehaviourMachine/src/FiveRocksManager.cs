/*
 * A static front end to Tapjoy. Init subscribes the connection handlers once and schedules the
 * user data update. Events are held by StackCustomEvent until SendAllCustomEvent flushes them, and
 * both calls do nothing before Init.
 */
using UnityEngine;
using System.Collections.Generic;
using FiveRocksEvent;
using QuaviNex;
using TapjoyUnity;
using Tapjoy = TapjoyUnity.Tapjoy;

/// <summary>
/// FiveRocks用実装
/// </summary>
public class FiveRocksManager : SingletonDontDestroy<FiveRocksManager> {
	/** 各種ボタンイベント発火に使用するフラグ：trueになったらイベント発行 */
	public static bool inited = false;
	/// <summary>
	/// Created on the first stacked event, so it stays null until then.
	/// </summary>
	private static List<CustomEvent> _stackEvents = null;

	public static void Init()
	{
		if (inited) return;
		Tapjoy.OnConnectSuccess += HandleOnConnectSuccess;
		Tapjoy.OnConnectFailure += HandleOnConnectFailure;
		UpdateCohort();

		inited = true;
	}

	public static void InitTapjoy()
	{
		if (!Tapjoy.IsConnected)
		{
			// The Android key is used whatever the platform.
			Tapjoy.Connect(BuildEnvironment.tapJoyKeyAndroid);
		}
	}

	private static void HandleOnConnectSuccess()
	{
	}

	private static void HandleOnConnectFailure()
	{
		Debug.LogError("FiveRocksManager::HandleOnConnectFailure");
	}

	/** 全イベントの送信 */
	public static void SendAllCustomEvent()
	{
		if (!inited || _stackEvents == null) return;

		foreach (var eventData in _stackEvents)
		{
			eventData.SendCustomEvent();
		}

		_stackEvents.Clear();
	}

	/** Eventを一時的にストックする */
	public static void StackCustomEvent(CustomEvent eventData)
	{
		if (!inited) return;
		if (_stackEvents == null)
		{
			_stackEvents = new List<CustomEvent>();
		}

		// 内部キャッシュに保持
		_stackEvents.Add(eventData);
	}

	/**
	 * 購買時
	 */
	public static void buyItem(Product product)
	{
		// The currency is fixed to "JPY", and the price is narrowed to float.
		buyItem(product.getProductId(), "JPY", (float) product.getPrice());
	}
	public static void buyItem(string product, string code, float price)
	{
		if (!inited) return;
		Tapjoy.TrackPurchase(product, code, price, null);
	}

	/**
	 * ログイン時/町へ移動
	 */
	public static void visitTown()
	{
		UpdateCohort();
	}

	public static void UpdateCohort()
	{
		// The callback reads t_user and t_user_friend without null checks, so both must be set by
		// the time it runs.
		instance.WaitThenCallbackRoutine(() => Tapjoy.IsConnected, () =>
		{
			Tapjoy.SetUserID(UserDataManagerBase.t_user.id.ToString());
			Tapjoy.SetUserLevel(UserDataManagerBase.t_user.level);
			Tapjoy.SetUserFriendCount(UserDataManagerBase.t_user_friend.Length);
		});
	}
}
