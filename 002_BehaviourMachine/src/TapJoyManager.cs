/*
 * Init subscribes the Tapjoy connection handlers once and calls UpdateCohort, which hands a
 * connection check and a user-data setter to the singleton's WaitThenCallbackRoutine; InitTapjoy
 * connects with the Android key when not yet connected. Custom events, subclasses of TapJoyEvent,
 * are queued in a static list by StackCustomEvent and sent together by SendAllCustomEvent, which
 * then clears the list. Stacking, sending and purchase tracking all do nothing until Init has run.
 * Each event keeps its own list of parameter sets, filled by its Set methods through AddParam, and
 * SendCustomEvent makes one TrackEvent call per set.
 */
using UnityEngine;
using System.Collections.Generic;

public class TapJoyManager : SingletonMonoBehaviour<TapJoyManager>
{
	/// <summary>
	/// Set at the end of Init; it gates stacking, sending and purchase tracking, and stops later
	/// Init calls from adding the handlers again.
	/// </summary>
	public static bool inited = false;
	/// <summary>
	/// Created by the first stacked event and null until then, which SendAllCustomEvent treats as
	/// nothing to send.
	/// </summary>
	static List<TapJoyEvent> _stackEvents;

	public static void Init()
	{
			if( inited )
			{
				return;
			}
			TapjoyUnity.Tapjoy.OnConnectSuccess += HandleOnConnectSuccess;
			TapjoyUnity.Tapjoy.OnConnectFailure += HandleOnConnectFailure;
			// Goes through TapJoyManager.instance, so the singleton must already exist when Init
			// runs.
			UpdateCohort();

			inited = true;
	}

	public static void InitTapjoy()
	{
		// Connect is skipped while already connected, so repeated calls don't reconnect.
		if(!TapjoyUnity.Tapjoy.IsConnected){
			TapjoyUnity.Tapjoy.Connect(BuildEnvironment.tapJoyKeyAndroid);
		}
	}

	private static void HandleOnConnectSuccess()
	{
	}

	private static void HandleOnConnectFailure()
	{
		Debug.LogError("TapJoyManager::HandleOnConnectFailure");
	}


	public static void SendAllCustomEvent()
	{
		if(!inited)
		{
			return;
		}
		if(_stackEvents == null)
		{
			return;
		}
		// StackCustomEvent must not be reached from inside this loop, since adding to a List
		// during its foreach throws InvalidOperationException.
		foreach(TapJoyEvent o in _stackEvents)
		{
			o.SendCustomEvent();
		}
		// Each stacked event is sent once, and each event also empties its own parameter sets as
		// it sends.
		_stackEvents.Clear();
	}

	public static void StackCustomEvent(TapJoyEvent eventData)
	{
		// Events stacked before Init are dropped, not kept for later.
		if(!inited)
		{
			return;
		}
		if(_stackEvents == null)
		{
			_stackEvents = new List<TapJoyEvent>();
		}
		_stackEvents.Add(eventData);
	}

	public static void buyItem(QuaviNex.Product product)
	{
		// The currency code is always JPY here; the price passes through float before being
		// widened to double for TrackPurchase.
		buyItem( product.getProductId(), "JPY", (float)product.getPrice());
	}

	public static void buyItem( string product, string code, float price )
	{
		if(!inited)
		{
			return;
		}

		TapjoyUnity.Tapjoy.TrackPurchase( product, code, (double)price );
	}

	//---------------------------------------------------
	//
	//  cohort
	//
	//---------------------------------------------------
	public static void visitTown()
	{
		UpdateCohort();
	}

	public static void UpdateCohort()
	{
		// The first lambda reports whether Tapjoy is connected; the second sets the user id, level
		// and friend count.
		TapJoyManager.instance.WaitThenCallbackRoutine(() => TapjoyUnity.Tapjoy.IsConnected, () =>
		{
			// The user data is read when this lambda runs, not when UpdateCohort is called; the
			// friend count is the length of the t_user_friend array.
			TapjoyUnity.Tapjoy.SetUserID(UserDataManagerBase.t_user.id.ToString());
			TapjoyUnity.Tapjoy.SetUserLevel(UserDataManagerBase.t_user.level);
			TapjoyUnity.Tapjoy.SetUserFriendCount(UserDataManagerBase.t_user_friend.Length);
		});
	}
}



/// <summary>
/// Subclasses override GetCategory and GetEventName and add parameter sets through AddParam;
/// without overrides both names are unknown.
/// </summary>
public class TapJoyEvent
{
	/// <summary>
	/// One entry per AddParam call, so calling a SetStart or SetStep method twice before sending
	/// makes the event go out twice.
	/// </summary>
	public List<EventParams> paramaters = new List<EventParams>();

	/// <summary>
	/// Two free string parameters plus up to three named long values; a name left null keeps its
	/// value at 0.
	/// </summary>
	public class EventParams
	{
		public string paramater1;
		public string paramater2;
		public string paramName1;
		public long param1;
		public string paramName2;
		public long param2;
		public string paramName3;
		public long param3;
	}

	public class TutorialStep : TapJoyEvent
	{
		int step;

		public override string GetCategory()
		{
			return "tutorial";
		}

		public override string GetEventName()
		{
			// SetStep(3) gives the event name tutorial_step_3.
			return "tutorial_step_" + step;
		}

		public void SetStep(int step)
		{
			this.step = step;
			// One parameter set with both strings null, so the event is sent once with no extra
			// values.
			this.AddParam(null, null);
		}
	}

	public class QuestStart : TapJoyEvent
	{
		int areaId;
		public int questId;

		public override string GetCategory()
		{
			return "quest";
		}

		public override string GetEventName()
		{
			// An areaId of 5 gives quest_area_5_start.
			return "quest_area_" + areaId + "_start";
		}

		public void SetQuestId(int questId)
		{
			this.questId = questId;
		}

		/// <summary>
		/// Call SetQuestId first: the quest id is turned into the first string parameter here, and
		/// a later SetQuestId won't change what is sent.
		/// </summary>
		public void SetStart(int areaId)
		{
			this.areaId = areaId;
			this.AddParam(questId.ToString(), null);
		}
	}

	public class QuestEnd : TapJoyEvent
	{
		int areaId;
		public int questId;

		public override string GetCategory()
		{
			return "quest";
		}

		public override string GetEventName()
		{
			return "quest_area_" + areaId + "_end";
		}

		public void SetQuestId(int questId)
		{
			this.questId = questId;
		}

		/// <summary>
		/// Same order rule as QuestStart: SetQuestId must come before this call.
		/// </summary>
		public void SetStart(int areaId)
		{
			this.areaId = areaId;
			this.AddParam(questId.ToString(), null);
		}
	}

	public class GachaStart : TapJoyEvent
	{
		public int gachaId;
		public int times;

		public override string GetCategory()
		{
			return "gacha";
		}

		public override string GetEventName()
		{
			return "gacha_start";
		}

		public void SetGachaId(int gachaId)
		{
			this.gachaId = gachaId;
		}

		public void SetTimes(int times)
		{
			this.times = times;
		}

		/// <summary>
		/// Call after SetGachaId and SetTimes; both values are captured as strings at this point.
		/// </summary>
		public void SetStart()
		{
			this.AddParam(gachaId.ToString(), times.ToString());
		}
	}

	public class BattleContinue : TapJoyEvent
	{
		public int questId;
		public int usedNum;

		public override string GetCategory()
		{
			return "battle";
		}

		public override string GetEventName()
		{
			return "battle_continue";
		}

		public void SetQuestId(int questId)
		{
			this.questId = questId;
		}

		public void SetNumberCoreStoneUsed(int usedNum)
		{
			this.usedNum = usedNum;
		}

		/// <summary>
		/// Call after SetQuestId and SetNumberCoreStoneUsed, whose values are captured as strings
		/// here.
		/// </summary>
		public void SetStart()
		{
			this.AddParam(questId.ToString(), usedNum.ToString());
		}
	}

	public class SkillSet : TapJoyEvent
	{
		public int weaponId;
		public int skillId;

		public override string GetCategory()
		{
			return "skillset";
		}

		public override string GetEventName()
		{
			// At send time [param1] is replaced by the first string parameter, the weapon id, so a
			// weaponId of 7 gives skillset_type_7.
			return "skillset_type_[param1]";
		}

		public void SetWeaponId(int weaponId)
		{
			this.weaponId = weaponId;
		}

		public void SetSkillId(int skillId)
		{
			this.skillId = skillId;
		}

		public void SetStart(int equipType)
		{
			this.AddParam(weaponId.ToString(), skillId.ToString(), equipType.ToString());
		}
	}

	public virtual string GetCategory()
	{
		return "unknown";
	}

	/// <summary>
	/// Calls the virtual method on each read, so it always reflects the subclass override.
	/// </summary>
	public string category
	{
		get
		{
			return this.GetCategory();
		}
	}

	
	public virtual string GetEventName()
	{
		return "unknown";
	}
	public string eventName
	{
		get
		{
			return this.GetEventName();
		}
	}


	public string UserId
	{
		get
		{
			// Falls back to a dash while no user is loaded.
			if( UserDataManagerBase.t_user != null )
			{
				return UserDataManagerBase.t_user.id.ToString();
			}
			return "-";
		}
	}

	/// <summary>
	/// 汎用パラメータ追加
	/// </summary>
	public virtual void AddParam(string paramater1, string paramater2, 
		string paramName1=null, long param1Value = 0,
		string paramName2=null, long param2Value = 0,
		string paramName3=null, long param3Value = 0)
	{
		EventParams addParam = new EventParams();
		addParam.paramater1 = paramater1;
		addParam.paramater2 = paramater2;
		// A named value is stored only with a non-empty name; otherwise the name stays null and
		// the value stays 0.
		if( !string.IsNullOrEmpty(paramName1))
		{
			addParam.paramName1 = paramName1;
			addParam.param1 = param1Value;
		}
		if( !string.IsNullOrEmpty(paramName2))
		{
			addParam.paramName2 = paramName2;
			addParam.param2 = param2Value;
		}
		if( !string.IsNullOrEmpty(paramName3))
		{
			addParam.paramName3 = paramName3;
			addParam.param3 = param3Value;
		}
		this.paramaters.Add( addParam );
	}

	/// <summary>
	/// カスタムイベントをtapjoyに送る
	/// </summary>
	public void SendCustomEvent()
	{
		foreach (EventParams param in paramaters )
		{
			// A null string parameter removes its placeholder, since String.Replace treats a null
			// new value as empty.
			TapjoyUnity.Tapjoy.TrackEvent(
				category, 
				eventName.Replace("[param1]", param.paramater1).Replace("[param2]", param.paramater2),
				param.paramater1, param.paramater2,
				param.paramName1, param.param1,
				param.paramName2, param.param2,
				param.paramName3, param.param3
		);
		}
		// Sending again without new AddParam calls makes no TrackEvent calls.
		this.paramaters.Clear();
	}
}
