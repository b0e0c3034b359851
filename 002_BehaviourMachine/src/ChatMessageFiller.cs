/*
 * Fills a recycled NGUI wrap list with chat bubbles, mapping each real index either to the shared
 * chatLogDataList (indices at or below chatLogDataStartIndex) or to two cached pages loaded on
 * demand through LoadChatMsg. The wrap content calls OnInitializeItem whenever a cell moves into a
 * slot, which loads the needed page and fills the cell. Setting state to DIRTY or RESET makes the
 * next Update resize the cell pool, recompute the index bounds and move or spring the scroll view
 * to the bottom. RESET also drops both cached pages.
 */
using UnityEngine;

using System.Collections.Generic;

[RequireComponent(typeof(ObderelUIWrapContent))]
public class ChatMessageFiller : MonoBehaviour
{
	public const int PAGE_SIZE = 10;

	public GameObject BubblePrefab;

	ObderelUIWrapContent wrapContent;
	UIScrollView scrollView;

	UISprite spr_arrow_up;
	UISprite spr_arrow_down;

	/// <summary>
	/// Two page caches: primary holds the most recently loaded page and secondary the one loaded
	/// before it, so indices on either side of a page boundary can both be answered without another
	/// load.
	/// </summary>
	List<ChatLogData> primary = new List<ChatLogData>(PAGE_SIZE * 3);
	List<ChatLogData> secondary = new List<ChatLogData>(PAGE_SIZE * 3);
	/// <summary>
	/// Real index of the first entry in primary; secondaryHeadIndex plays the same role for
	/// secondary.
	/// </summary>
	int primaryHeadIndex;
	int secondaryHeadIndex;

	public int cellCount = PAGE_SIZE;

	[System.NonSerialized]
	public State state;

	/// <summary>
	/// Non-null after a reset until its end-of-frame callback clears it, and Update skips
	/// Synchronize while it is set.
	/// </summary>
	Coroutine runningResetAction;

	List<Transform> removee = new List<Transform>();

	/// <summary>
	/// Only indices above chatLogDataStartIndex are paged; on a miss the current primary is kept as
	/// secondary and a page-aligned head is computed. Positive indices give heads 1, 11, 21 and so
	/// on, e.g. 13 gives (12/10)*10+1 = 11. For zero or negative indices C# division truncates
	/// toward zero, so 0 and -5 both give -9 and -15 gives -19, each page still spanning ten
	/// indices.
	/// </summary>
	void prepareLogs(int realIndex)
	{
		if (realIndex > parts_chat_new_ui.instance.chatLogDataStartIndex
		    && hasChatLogData(realIndex) == false)
		{
			if(primary.Count > 0)
			{
				var temp = secondary;
				secondary = primary;
				primary = temp;
				secondaryHeadIndex = primaryHeadIndex;
			}

			primaryHeadIndex = realIndex > 0
				? ((realIndex - 1) / PAGE_SIZE) * PAGE_SIZE + 1
				: (realIndex / PAGE_SIZE) * PAGE_SIZE - PAGE_SIZE + 1;
			// The offset passed is the page head relative to wrapContent.minIndex, not the real
			// index itself.
			parts_chat_new_ui.instance.LoadChatMsg(primary, PAGE_SIZE, primaryHeadIndex - wrapContent.minIndex);
		}
	}

	/// <summary>
	/// Paged indices are checked against both cache ranges; at or below chatLogDataStartIndex the
	/// entry exists when chatLogDataStartIndex minus realIndex falls inside chatLogDataList.
	/// </summary>
	bool hasChatLogData(int realIndex)
	{
		if (realIndex > parts_chat_new_ui.instance.chatLogDataStartIndex)
		{
			if (primary.Count > 0
				&& primaryHeadIndex <= realIndex && realIndex < primaryHeadIndex + primary.Count)
				return true;

			if (secondary.Count > 0
				&& secondaryHeadIndex <= realIndex && realIndex < secondaryHeadIndex + secondary.Count)
				return true;
		}
		else if (-(realIndex - parts_chat_new_ui.instance.chatLogDataStartIndex) < parts_chat_new_ui.instance.chatLogDataList.Count)
		{
			return true;
		}

		return false;
	}

	static ChatLogData empty = default(ChatLogData);
	/// <summary>
	/// Same lookup as hasChatLogData but returns the entry: with chatLogDataStartIndex 0, real
	/// index 0 reads list[0] and -2 reads list[2]. Anything not found yields the default value.
	/// </summary>
	ChatLogData getChatLogData(int realIndex)
	{
		if (realIndex > parts_chat_new_ui.instance.chatLogDataStartIndex)
		{
			if (primary.Count > 0
				&& primaryHeadIndex <= realIndex && realIndex < primaryHeadIndex + primary.Count)
				return primary[realIndex - primaryHeadIndex];

			if (secondary.Count > 0
				&& secondaryHeadIndex <= realIndex && realIndex < secondaryHeadIndex + secondary.Count)
				return secondary[realIndex - secondaryHeadIndex];
		}
		else if (-(realIndex - parts_chat_new_ui.instance.chatLogDataStartIndex) < parts_chat_new_ui.instance.chatLogDataList.Count)
		{
			return parts_chat_new_ui.instance.chatLogDataList[-(realIndex - parts_chat_new_ui.instance.chatLogDataStartIndex)];
		}

		return empty;
	}

	void Awake ()
	{
		wrapContent = GetComponent<ObderelUIWrapContent>();
		wrapContent.onInitializeItem = OnInitializeItem;
		// ScrollView lookup
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		scrollView = panel.GetComponent<UIScrollView>();
	}

	void Start ()
	{
		spr_arrow_up = scrollView.transform.parent.FindChild("spr_arrow_up").GetComponent<UISprite>();
		spr_arrow_down = scrollView.transform.parent.FindChild("spr_arrow_down").GetComponent<UISprite>();

		// synchronize the wrapComponent with the ScrollView observer objects.
		Synchronize();
	}

	void Synchronize()
	{
		int count = parts_chat_new_ui.instance.GetCurrentChatLogCount();
		int itemCount = Mathf.Min(cellCount, count);
		// Measured before cells are added, so it is true whenever the pool was below cellCount,
		// even if itemCount stays under it.
		bool cellCountUpdated = transform.childCount < cellCount;
		for (int i = transform.childCount; i < itemCount; i++)
		{
			GameObject go = Instantiate(BubblePrefab);
			go.transform.SetParent(transform, false);
		}

		// Children are collected first so GetChild indices stay stable, then detached before
		// Destroy so childCount drops at once instead of when the deferred destruction happens.
		removee.Clear();
		for (int i = transform.childCount; i > itemCount; i--)
		{
			removee.Add(transform.GetChild(i - 1));
		}
		for (int i = 0; i < removee.Count; i++)
		{
			removee[i].parent = null;
			Destroy(removee[i].gameObject);
		}
		removee.Clear();

		int lastMinIndex = wrapContent.minIndex;
		// Real indices span minIndex..maxIndex: with chatLogDataStartIndex 0, three list entries
		// and a count of 10, this gives -2..7, where 0..-2 come from the list and 1..7 from pages.
		wrapContent.minIndex = parts_chat_new_ui.instance.chatLogDataStartIndex - (parts_chat_new_ui.instance.chatLogDataList.Count - 1);
		wrapContent.maxIndex = count + parts_chat_new_ui.instance.chatLogDataStartIndex - parts_chat_new_ui.instance.chatLogDataList.Count;

		if (count == 0)
		{
			SetScrollViewPosition(-wrapContent.itemSize - scrollView.panel.finalClipRegion.w);
			wrapContent.SortBasedOnScrollMovement();
			parts_chat_new_ui.instance.SetCurrentChatReadFlag(true);
		}
		else if (state == State.RESET)
		{
			primaryHeadIndex = 0;
			primary.Clear();
			secondaryHeadIndex = 0;
			secondary.Clear();
			// prepareLogs only loads here when minIndex is above chatLogDataStartIndex, which
			// happens when chatLogDataList is empty.
			prepareLogs(wrapContent.minIndex);
			// Bottom position: with minIndex -2, itemSize 90 and a clip height of 600 this is
			// 3*90-600 = -330.
			float scrollBottom = -(wrapContent.minIndex - 1) * wrapContent.itemSize - scrollView.panel.finalClipRegion.w;
			SetScrollViewPosition(scrollBottom);
			wrapContent.SortBasedOnScrollMovement();
			wrapContent.WrapContent();
			parts_chat_new_ui.instance.SetCurrentChatReadFlag(true);

			runningResetAction = this.WaitEndOfFrame(() => 
				{
					runningResetAction = null; 
				});
		}
		else if (count < cellCount || IsSpringEnable()
		         || scrollView.transform.localPosition.y > -(lastMinIndex - 1) * wrapContent.itemSize - scrollView.panel.finalClipRegion.w - 5)
		{
			// Reached when the rows don't fill the pool, a spring is already running, or the view
			// was within 5 units of the bottom computed from the previous minIndex.
			if (cellCountUpdated)
			{
				wrapContent.SortBasedOnScrollMovement();
				wrapContent.WrapContent();
			}

			float scrollBottom = -(wrapContent.minIndex - 1) * wrapContent.itemSize - scrollView.panel.finalClipRegion.w;
			// Strength is 5% of the remaining distance clamped to 8..30: 400 units gives 20, 100
			// gives 8 and 1000 gives 30.
			float strength = Mathf.Max(8f,
				Mathf.Min(30f, Mathf.Abs(scrollBottom - scrollView.transform.localPosition.y) * 0.05f));
			// Turned off so the panel does not pull the view back into its bounds while the spring
			// runs.
			scrollView.restrictWithinPanel = false;
			SpringPanel.Begin(scrollView.gameObject, new Vector3(0f, scrollBottom, 0f), strength);
			parts_chat_new_ui.instance.SetCurrentChatReadFlag(true);
		}

		// Passes with state RESET or NONE reset and update the scroll position; DIRTY passes leave
		// it where it is.
		if (state != State.DIRTY)
		{
			scrollView.ResetPosition();
			scrollView.UpdatePosition();
		}
	}

	void OnInitializeItem (GameObject go, int wrapIndex, int realIndex) 
	{
		// Cells outside minIndex..maxIndex are left untouched; prepareLogs runs first so
		// getChatLogData can find the page.
		if (wrapContent.minIndex <= realIndex && realIndex <= wrapContent.maxIndex)
		{
			prepareLogs(realIndex);
			var cell = go.GetComponent<parts_chat_message>();
			cell.Substantiate(getChatLogData(realIndex));
		}
	}

	int ItemSize(int realIndex)
	{
		// Uses the estimated bubble height only when the range holds more than one row and the
		// entry is loaded, otherwise falls back to 90.
		int range = wrapContent.maxIndex - wrapContent.minIndex;
		if (range > 0 && hasChatLogData(realIndex))
		{
			return parts_chat_message.EstimateBubbleHeight(getChatLogData(realIndex));
		}

		return 90;
	}

	void SetScrollViewPosition(float position)
	{
		scrollView.MoveRelative(new Vector3(0, position, 0) - scrollView.transform.localPosition);
	}

	bool IsSpringEnable()
	{
		var spring = scrollView.gameObject.GetComponent<SpringPanel>();
		return spring != null && spring.enabled;
	}

	void Update()
	{
		// Synchronize runs at most once per frame however many times state was set, and waits
		// while a reset's end-of-frame callback is pending.
		if (runningResetAction == null && state != State.NONE)
		{
			Synchronize();
			state = State.NONE;
		}

		Vector4 clipRegion = scrollView.panel.finalClipRegion;
		Bounds bounds = scrollView.bounds;
		// Arrows show when content reaches more than half the clip height above or below the clip
		// centre; a zero clip height uses the screen height instead.
		float leeway = clipRegion.w == 0f ? Screen.height : clipRegion.w * 0.5f;
		if (spr_arrow_up)
			spr_arrow_up.enabled = bounds.max.y > clipRegion.y + leeway;
		if (spr_arrow_down)
			spr_arrow_down.enabled = bounds.min.y < clipRegion.y - leeway;
	}

	public enum State
	{
		NONE,
		DIRTY,
		RESET,
	}
}
