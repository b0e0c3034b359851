/*
 * Gathers NGUI widgets and related components from the child hierarchy into serialized per-type
 * lists, then indexes each list into a dictionary keyed by GameObject name. In edit mode, ticking
 * _Update rebuilds the lists through SetList, and ticking _ShowList attaches a UICollecterList2
 * inspector view. At awake only SetDic runs, so the dictionaries are built from whatever the
 * serialized lists held when last saved. SetList must therefore have run in the editor beforehand,
 * or the dictionaries stay empty. UICollecterList2 then copies those dictionaries into
 * key/GameObject pairs for display.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class UICollecter2 : DefaultManagedExecInEdit
{
	/// <summary>
	/// _ShowList and _Update act as one-shot inspector buttons: OnValidateEdit performs the action
	/// and then resets the flag to false.
	/// </summary>
	public bool _ShowList;
	public bool _ShowName;
	public bool _Update;
	
	/// <summary>
	/// Set to true by SetList once every list has been collected; nothing in this class sets it
	/// back to false.
	/// </summary>
	[ReadOnly]	public bool _IsReady;

	/// <summary>
	/// Name-keyed lookups rebuilt by SetDic from the matching lists below. Keys are GameObject
	/// names with "(Clone)" removed, and only the first component found for a given name is kept.
	/// </summary>
	public Dictionary<String, UIButton> _UIButtonDic = new Dictionary<String, UIButton>();
	public Dictionary<String, UILabel> _UILabelDic = new Dictionary<String, UILabel>();
	public Dictionary<String, UISprite> _UISpriteDic = new Dictionary<String, UISprite>();
	public Dictionary<String, UITexture> _UITextureDic = new Dictionary<String, UITexture>();
	public Dictionary<String, ScrollController> _ScrollControllerDic = new Dictionary<String, ScrollController>();
	public Dictionary<String, NewScrollController> _NewScrollControllerDic = new Dictionary<string, NewScrollController>();
	public Dictionary<String, SwitcherRoot> _SwitcherRootDic = new Dictionary<String, SwitcherRoot>();
	public Dictionary<String, UIContainer> _UIContainerDic = new Dictionary<String, UIContainer>();
	public Dictionary<String, UISlider> _UISliderDic = new Dictionary<String, UISlider>();
	public Dictionary<String, UIGrid> _UIGridDic = new Dictionary<String, UIGrid>();
	public Dictionary<String, UIScrollView> _UIScrollViewDic = new Dictionary<String, UIScrollView>();
	public Dictionary<String, UIParts2> _UIParts2Dic = new Dictionary<String, UIParts2>();

	/// <summary>
	/// Serialized caches filled by SetList. They are hidden from the inspector but saved with the
	/// object, so SetDic can run at awake without searching the hierarchy again.
	/// </summary>
	[HideInInspector][SerializeField]	public List<UIButton> _UIButtonList = new List<UIButton>() ;	
	[HideInInspector][SerializeField]	public List<UILabel> _UILabelList = new List<UILabel>() ;	
	[HideInInspector][SerializeField]	public List<UISprite> _UISpriteList = new List<UISprite>() ;	
	[HideInInspector][SerializeField]	public List<UITexture> _UITextureList = new List<UITexture>() ;	
	[HideInInspector][SerializeField]	public List<ScrollController> _ScrollControllerList = new List<ScrollController>() ;	
	[SerializeField][HideInInspector]	public List<NewScrollController> _NewScrollControllerList = new List<NewScrollController>();
	[HideInInspector][SerializeField]	public List<SwitcherRoot> _SwitcherRootList = new List<SwitcherRoot>() ;	
	[HideInInspector][SerializeField]	public List<UIContainer> _UIContainerList = new List<UIContainer>() ;	
	[HideInInspector][SerializeField]	public List<UISlider> _UISliderList = new List<UISlider>() ;	
	[HideInInspector][SerializeField]	public List<UIGrid> _UIGridList = new List<UIGrid>() ;	
	[HideInInspector][SerializeField]	public List<UIScrollView> _UIScrollViewList = new List<UIScrollView>() ;	
	[HideInInspector][SerializeField]	public List<UIParts2> _UIParts2List = new List<UIParts2>() ;	

	/// <summary>
	/// Appends to the list only; the part cannot be reached through _UIParts2Dic or GetParts until
	/// SetDic runs again.
	/// </summary>
	public void AddUIParts2(UIParts2 aUIParts2)
	{
		_UIParts2List.Add(aUIParts2);
	}
	
	/// <summary>
	/// Only the dictionaries are rebuilt here. The lists are not re-collected, so parts added to
	/// the hierarchy after the last SetList are absent.
	/// </summary>
	protected override void AwakeRun()
	{
		SetDic();
	}

	/// <summary>
	/// Replaces the list contents with every T on this object and its descendants; the true
	/// argument includes inactive objects.
	/// </summary>
	void SetList<T>(List<T> aTList)
		where T : MonoBehaviour
	{
		aTList.Clear();
		
		T[] tpa = GetComponentsInChildren<T>(true);

		aTList.AddRange(tpa);
	}
	
	/// <summary>
	/// Clears the dictionary and refills it from the list. Null entries, including destroyed
	/// components that Unity compares equal to null, are skipped.
	/// </summary>
	public void SetDicSub<T,T2>(T2 aT2, List<T> aTList)
		where T : MonoBehaviour
		where T2 : Dictionary<String, T>
	{
		aT2.Clear();
		
		for(int i = 0 ; i < aTList.Count ; i++)
		{
			String keyStr = String.Empty ;

			if (aTList[i] == null)	continue ;
			keyStr = aTList[i].name;
			// Replace removes every occurrence, so "BtnOk(Clone)" becomes "BtnOk", and
			// "BtnOk(Clone)(Clone)" also becomes "BtnOk".
			keyStr = keyStr.Replace("(Clone)", String.Empty);
			keyStr = keyStr.Replace("(Clone)", String.Empty);
			
			// On a duplicate key the earlier list entry wins and later ones are dropped without
			// error.
			if(!aT2.ContainsKey(keyStr))
				aT2.Add(keyStr, aTList[i]);
		}
	}
	
	/// <summary>
	/// Looks up the UIParts2 stored under aKey and returns its component of type T. An unknown key
	/// throws KeyNotFoundException from the dictionary indexer.
	/// </summary>
	public T GetParts<T>(String aKey)
		where T : MonoBehaviour
	{
		return _UIParts2Dic[aKey].GetComponent<T>();
	}
	
	/// <summary>
	/// Edit-time collection step. Call SetDic afterwards for the dictionaries to reflect the new
	/// lists.
	/// </summary>
	public void SetList()
	{
		SetList(_UIButtonList);
		SetList(_UILabelList);
		SetList(_UISpriteList);
		SetList(_UITextureList);
		SetList(_ScrollControllerList);
		SetList(_NewScrollControllerList);
		SetList(_SwitcherRootList);
		SetList(_UIContainerList);
		SetList(_UISliderList);
		SetList(_UIGridList);
		SetList(_UIScrollViewList);
		SetList(_UIParts2List);

		_IsReady = true;
	}
	
	/// <summary>
	/// OnSetDic runs after all twelve dictionaries are filled, so overrides of it can read any of
	/// them.
	/// </summary>
	public virtual void SetDic()
	{
		SetDicSub(_UIButtonDic, _UIButtonList);
		SetDicSub(_UILabelDic, _UILabelList);
		SetDicSub(_UISpriteDic, _UISpriteList);
		SetDicSub(_UITextureDic, _UITextureList);
		SetDicSub(_ScrollControllerDic, _ScrollControllerList);
		SetDicSub(_NewScrollControllerDic, _NewScrollControllerList);
		SetDicSub(_SwitcherRootDic, _SwitcherRootList);
		SetDicSub(_UIContainerDic, _UIContainerList);
		SetDicSub(_UISliderDic, _UISliderList);
		SetDicSub(_UIGridDic, _UIGridList);
		SetDicSub(_UIScrollViewDic, _UIScrollViewList);
		SetDicSub(_UIParts2Dic, _UIParts2List);

		OnSetDic();
	}

	protected virtual void OnSetDic()
	{
	}

	/// <summary>
	/// Runs on inspector changes in edit mode.
	/// </summary>
	protected override void OnValidateEdit()
	{
		if (_Update)
		{
			SetList();
			_Update = false ;
		}
		if (_ShowList)
		{
			// Adds the list view only when one is not already present, so repeated clicks do not
			// stack components.
			UICollecterList2 uiCollecterList = GetComponent<UICollecterList2>();
			if (!uiCollecterList)	gameObject.AddComponent<UICollecterList2>();

			_ShowList = false ;
		}
	}
}

/// <summary>
/// Serializable key/GameObject pair, so the list view can show collected entries in the inspector.
/// </summary>
[System.Serializable]
public class CollectedUI
{
	public String _Key;
	public GameObject _Go;

	//constructor
	public CollectedUI(String aKey, GameObject aGo)
	{
		_Key = aKey ;
		_Go = aGo ;
	}
}
	
/// <summary>
/// Inspector view that at awake forces its sibling UICollecter2 to rebuild its dictionaries, then
/// copies them into lists of CollectedUI.
/// </summary>
public class UICollecterList2 : ExecInEdit
{
	public UICollecter2 _UICollecter;

	public List<CollectedUI> _UIButtonList = new List<CollectedUI>();
	public List<CollectedUI> _UILabelList = new List<CollectedUI>();
	public List<CollectedUI> _UISpriteList = new List<CollectedUI>();
	public List<CollectedUI> _UITextureList = new List<CollectedUI>();
	public List<CollectedUI> _ScrollControllerList = new List<CollectedUI>();
	public List<CollectedUI> _NewScrollControllerList = new List<CollectedUI>();
	public List<CollectedUI> _SwitcherRootList = new List<CollectedUI>();
	public List<CollectedUI> _CardIconList = new List<CollectedUI>();
	public List<CollectedUI> _UIContainerList = new List<CollectedUI>();
	public List<CollectedUI> _UISliderList = new List<CollectedUI>();
	public List<CollectedUI> _UIGridList = new List<CollectedUI>();
	public List<CollectedUI> _UIParts2List = new List<CollectedUI>();

	/// <summary>
	/// Appends one entry per dictionary pair; the target list is not cleared here.
	/// </summary>
	void SetList<T,T2>(List<CollectedUI> aCollectedUIList, T2 aT2)
		where T : MonoBehaviour
		where T2 : Dictionary<String, T>
	{
		foreach(var elem in aT2)
		{
			aCollectedUIList.Add(new CollectedUI(elem.Key, elem.Value.gameObject));
		}
	}

	/// <summary>
	/// Expects a UICollecter2 on the same GameObject, as added through OnValidateEdit above.
	/// Without one, the SetDic call throws NullReferenceException.
	/// </summary>
	protected override void AwakeBoth()
	{
		_UICollecter = GetComponent<UICollecter2>();
		_UICollecter.SetDic();

		SetList<UIButton, Dictionary<String, UIButton>>(_UIButtonList, _UICollecter._UIButtonDic);
		SetList<UILabel, Dictionary<String, UILabel>>(_UILabelList, _UICollecter._UILabelDic);
		SetList<UISprite, Dictionary<String, UISprite>>(_UISpriteList, _UICollecter._UISpriteDic);
		SetList<UITexture, Dictionary<String, UITexture>>(_UITextureList, _UICollecter._UITextureDic);
		SetList<ScrollController, Dictionary<String, ScrollController>>(_ScrollControllerList, _UICollecter._ScrollControllerDic);
		SetList<NewScrollController, Dictionary<String, NewScrollController>>(_NewScrollControllerList, _UICollecter._NewScrollControllerDic);
		SetList<SwitcherRoot, Dictionary<String, SwitcherRoot>>(_SwitcherRootList, _UICollecter._SwitcherRootDic);
		SetList<UIContainer, Dictionary<String, UIContainer>>(_UIContainerList, _UICollecter._UIContainerDic);
		SetList<UISlider, Dictionary<String, UISlider>>(_UISliderList, _UICollecter._UISliderDic);
		SetList<UIGrid, Dictionary<String, UIGrid>>(_UIGridList, _UICollecter._UIGridDic);
		SetList<UIParts2, Dictionary<String, UIParts2>>(_UIParts2List, _UICollecter._UIParts2Dic);
	}
	
}
