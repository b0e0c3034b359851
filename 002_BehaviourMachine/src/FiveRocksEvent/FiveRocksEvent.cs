/*
 * Analytics events are queued as records and later sent to Tapjoy. CustomEvent collects
 * EventParams records through AddParam, and SendCustomEvent sends one Tapjoy.TrackEvent per
 * record, then empties the queue. Each subclass supplies a fixed category and an event name
 * through the virtual getters. Callers set the subclass fields first and then call its Set or
 * SetStart method, which adds a record. The string values are captured when the record is added,
 * but the event name is built at send time. So if TutorialStep.SetStep(1) and SetStep(2) both run
 * before a send, both records go out as "tutorial_step_2".
 */
using System.Collections.Generic;
using TapjoyUnity;

namespace FiveRocksEvent
{
	/// <summary>
	/// 可変数パラメータのサポート
	/// </summary>
	public class EventParams
	{
		/// <summary>
		/// These two strings are sent as the first two values and also replace the "[param1]" and
		/// "[param2]" placeholders in the event name.
		/// </summary>
		public string paramater1;
		public string paramater2;
		/// <summary>
		/// The optional name and number pairs stay null and 0 unless AddParam received a non-empty
		/// name for them.
		/// </summary>
		public System.String paramName1;
		public System.Int64 param1;
		public System.String paramName2;
		public System.Int64 param2;
		public System.String paramName3;
		public System.Int64 param3;
	}

	public class CustomEvent
	{
		public List<EventParams> paramaters = new List<EventParams>();

		public string category
		{
			get { return GetCategory(); }
		}

		public string eventName
		{
			get { return GetEventName(); }
		}

		public string UserId()
		{
			// Returns "-" when no user record is loaded, so callers always get a string.
			if (UserDataManagerBase.t_user == null) {
				return "-";
			}
			return UserDataManagerBase.t_user.id.ToString();
		}

		public virtual string GetCategory()
		{
			return "unknown";
		}

		public virtual string GetEventName()
		{
			return "unknown";
		}

		/// <summary>
		/// A pair is copied only when its name is non-empty. AddParam("a", "b", "", 5) leaves
		/// paramName1 null and param1 at 0, and the 5 is dropped.
		/// </summary>
		public virtual void AddParam
		(
			System.String paramater1, 
			System.String paramater2, 
			System.String paramName1 = null, System.Int64 param1Value = 0,
			System.String paramName2 = null, System.Int64 param2Value = 0, 
			System.String paramName3 = null, System.Int64 param3Value = 0
		)
		{
			EventParams eventParams = new EventParams();
			eventParams.paramater1 = paramater1;
			eventParams.paramater2 = paramater2;
			if (!string.IsNullOrEmpty(paramName1)) {
				eventParams.paramName1 = paramName1;
				eventParams.param1 = param1Value;
			}
			if (!string.IsNullOrEmpty(paramName2)) {
				eventParams.paramName2 = paramName2;
				eventParams.param2 = param2Value;
			}
			if (!string.IsNullOrEmpty(paramName3)) {
				eventParams.paramName3 = paramName3;
				eventParams.param3 = param3Value;
			}
			paramaters.Add(eventParams);
		}
		
		public void SendCustomEvent()
		{
			foreach (var record in paramaters) {
				// The name is evaluated here for every record. For SkillSet with paramater1 "7",
				// "skillset_type_[param1]" becomes "skillset_type_7".
				Tapjoy.TrackEvent(category, eventName.Replace("[param1]", record.paramater1).Replace("[param2]", record.paramater2), 
					record.paramater1, record.paramater2, record.paramName1, record.param1, record.paramName2, record.param2, record.paramName3, record.param3);
			}
			// Clearing stops the same records from being sent again on the next call.
			paramaters.Clear();
		}
	}
	
	public class TutorialStep : CustomEvent
	{
		private int step;

		public override string GetCategory()
		{
			return "tutorial";
		}

		public override string GetEventName()
		{
			return "tutorial_step_" + step;
		}

		public void SetStep(int step)
		{
			this.step = step;
			// A record with no values is enough, because the step number travels in the event
			// name.
			this.AddParam(null, null, null, 0, null, 0, null, 0);
		}
	}


	public class TutorialStart : CustomEvent
	{
		public override string GetCategory()
		{
			return "tutorial";
		}

		public override string GetEventName()
		{
			return "tutorial_start";
		}

		public void Set()
		{
			this.AddParam(null, null, null, 0, null, 0, null, 0);
		}
	}

	public class TutorialEnd : CustomEvent
	{
		public override string GetCategory()
		{
			return "tutorial";
		}

		public override string GetEventName()
		{
			return "tutorial_end";
		}

		public void Set()
		{
			this.AddParam(null, null, null, 0, null, 0, null, 0);
		}
	}

	public class QuestStart : CustomEvent
	{
		private int areaId = 0;
		public int questId = 0;

		public override string GetCategory()
		{
			return "quest";
		}

		public override string GetEventName()
		{
			return "quest_area_" + areaId + "_start";
		}

		public void SetQuestId(int questId)
		{
			this.questId = questId;
		}

		public void SetStart(int areaId)
		{
			this.areaId = areaId;
			// questId is turned into a string now, but areaId is read only at send. With questId
			// 305 and areaId 2, the event is "quest_area_2_start" with value "305".
			this.AddParam(questId.ToString(), null, null, 0, null, 0, null, 0);
		}
	}

	public class QuestEnd : CustomEvent
	{
		private int areaId = 0;
		public int questId = 0;
		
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
		/// Same flow as QuestStart, but the event name ends in "_end".
		/// </summary>
		public void SetStart(int areaId)
		{
			this.areaId = areaId;
			this.AddParam(questId.ToString(), null, null, 0, null, 0, null, 0);
		}
	}


	public class GachaStart : CustomEvent
	{
		public int gachaId = 0;
		public int times = 0;
		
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

		public void SetStart()
		{
			// gachaId and times are copied at this call, so set both before calling it.
			this.AddParam(gachaId.ToString(), times.ToString(), null, 0, null, 0, null, 0);
		}
	}

	public class BattleContinue : CustomEvent
	{
		public int questId = 0;
		public int usedNum = 0;
		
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

		public void SetStart()
		{
			// Sends questId and the core stone count as the two string values.
			this.AddParam(questId.ToString(), usedNum.ToString(), null, 0, null, 0, null, 0);
		}
	}

	
	public class SkillSet : CustomEvent
	{
		public int weaponId = 0;
		public int skillId = 0;
		
		public override string GetCategory()
		{
			return "skillset";
		}

		public override string GetEventName()
		{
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
			// equipType goes in as the first parameter name with value 0. With weaponId 7, skillId
			// 3 and equipType 1, the event is "skillset_type_7" with values "7" and "3".
			this.AddParam(weaponId.ToString(), skillId.ToString(), equipType.ToString());
		}
	}
	
}
