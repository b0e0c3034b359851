/*
 * Fills a recycled NGUI wrap list with one button per entry in Buttons, creating or destroying
 * pooled cells as the list grows or shrinks. Setting dirty makes the next Update run Synchronize
 * once, which resizes the pool and sets the index range -max(1, n-1)..0. OnInitializeItem then
 * maps each real index back to a Buttons entry.
 */
using UnityEngine;

using System.Collections.Generic;

[RequireComponent(typeof(UIWrapContent))]
public class FriendButtonFiller : MonoBehaviour
{
	public GameObject FriendButtonPrefab;

	public List<ChatChannel> Buttons = new List<ChatChannel>();

	public int cellCount = 10;
	
	UIWrapContent wrapContent;
	UIScrollView scrollView;
	
	UISprite spr_arrow_up;
	UISprite spr_arrow_down;

	[System.NonSerialized]
	public bool dirty;

	void Awake ()
	{
		wrapContent = GetComponent<UIWrapContent>();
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
		int itemCount = Mathf.Min(cellCount, Buttons.Count);
		bool cellCountUpdated = transform.childCount < cellCount;
		for (int i = transform.childCount; i < itemCount; i++)
		{
			GameObject go = Instantiate(FriendButtonPrefab);
			go.transform.SetParent(transform, false);
		}

		// Cells are detached before Destroy so childCount drops immediately rather than when
		// destruction happens later in the frame.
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
		
		// Real indices run downward from 0: five buttons give -4..0, and Max keeps at least two
		// indices even with zero or one button.
		wrapContent.minIndex = -Mathf.Max(1, Buttons.Count - 1);
		wrapContent.maxIndex = 0;

		if (Buttons.Count == 0)
		{
			scrollView.ResetPosition();
			wrapContent.SortBasedOnScrollMovement();
		}
		else
		{
			if (cellCountUpdated)
			{
				wrapContent.SortBasedOnScrollMovement();
				wrapContent.WrapContent();
			}

			if (Buttons.Count < cellCount)
			{
				scrollView.ResetPosition();
				scrollView.UpdatePosition();
			}
		}
	}
	
	void OnInitializeItem (GameObject go, int wrapIndex, int realIndex) 
	{
		// Negated so real index 0 is Buttons[0] and -4 is Buttons[4]; a positive real index, e.g.
		// 2 with five buttons, becomes -2 and wraps to Buttons[3].
		realIndex *= -1;
		if (realIndex < 0)
			realIndex = Buttons.Count + realIndex;

		// Indices still outside Buttons, such as -1 when there is a single button, leave the cell
		// as it was.
		if (0 <= realIndex && realIndex < Buttons.Count)
		{
			var cell = go.GetComponent<parts_chat_direct>();
			cell.Substantiate(Buttons[realIndex]);
		}
	}

	List<Transform> removee = new List<Transform>();

	void Update()
	{
		// dirty is cleared right after use, so several changes within one frame cause a single
		// Synchronize.
		if (dirty)
		{
			Synchronize();
			dirty = false;
		}

		Vector4 clipRegion = scrollView.panel.finalClipRegion;
		Bounds bounds = scrollView.bounds;
		float leeway = clipRegion.w == 0f ? Screen.height : clipRegion.w * 0.5f;
		if (spr_arrow_up)
			spr_arrow_up.enabled = bounds.max.y > clipRegion.y + leeway;
		if (spr_arrow_down)
			spr_arrow_down.enabled = bounds.min.y < clipRegion.y - leeway;
	}
}
