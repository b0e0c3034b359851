/*
 * Builds a chat-style list in which each added message gets a dummy object linked to the one
 * before it. A relayout is scheduled for later; it walks the dummies from newest to oldest, chains
 * their UIConnecters and places the newest one directly. Visible elements come from a pool of
 * inactive clones that StartRun creates. The overrides at the end replace the base visibility
 * check and per-element positioning with a constant and an empty body, and the drag direction
 * follows both input and the scroll view's leftover movement.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Obsolete]
public class NewScrollControllerChat : NewScrollController
{
	public enum DragDir
	{
		stay=0,
		up,
		down,
		
	}
	
	public DragDir _DragDir = DragDir.stay;
	Coroutine coroutineSetConnecter = null;

	/// <summary>Turns the momentum slip (UIScrollSlip) of the scroll view on or off.</summary>
	public bool slip { set { UIScrollSlip s = _UIScrollView.GetComponent<UIScrollSlip>(); if (s == null) s = _UIScrollView.gameObject.AddComponent<UIScrollSlip>(); s.slip = value; } }
		
	protected override void AwakeRun()
	{
		base.AwakeRun();
		
		slip = true;
	}
	
	void OnDrag(Vector2 delta)
	{
		if(delta.y < 0)
		{
			_DragDir = DragDir.down;
		}
		else
		{
			_DragDir = DragDir.up;
		}
	}
	
	void OnPress(bool isDown)
	{
		if(!isDown)
		{
			_DragDir = DragDir.stay;
		}
    }
	
	
	protected override void StartRun()
	{
		base.StartRun();
		
		// Pools fitElemntCount + 3 inactive clones, so 8 clones when fitElemntCount is 5.
		for(int i=0; i<fitElemntCount+3; ++i)
		{
			
			GameObject newObj = (GameObject)Object.Instantiate(_ScrollElement);
			newObj.name = "elemnt" + i;
			newObj.SetLayerRecursively(LayerMask.NameToLayer("TransparentFX"));
			UINewScrollElementParts newSrollObj = newObj.GetComponent<UINewScrollElementParts>();
			newSrollObj.transform.parent = transform;
			newSrollObj.transform.localPosition = Vector3.zero;
			newSrollObj.transform.localScale = _ScrollElement.transform.localScale;
			
			newSrollObj.gameObject.SetActive(false);
				
			_InactiveList.Add( newSrollObj );
		}	
	}
	
	protected override void LateUpdateRun()
	{	
		base.LateUpdateRun();
		
		// This runs every frame from _Move and overwrites what OnDrag set, so the direction also
		// follows the slip after the finger is released.
		if(_UIScrollView._Move == Vector3.zero)
		{
			_DragDir = DragDir.stay;
		}
		else if(_UIScrollView._Move.y < 0)
		{
			_DragDir = DragDir.down;
		}
		else
		{
			_DragDir = DragDir.up;
		}
	}
	
	public void UpdateConnecterByAddReq()
	{
		// A pending relayout is cancelled first, so several additions made before it runs are
		// handled by one pass that starts at the newest element.
		if(coroutineSetConnecter != null)
		{
			StopCoroutine(coroutineSetConnecter);
			coroutineSetConnecter = null;
		}
		
		// Nothing is scheduled while the component is inactive or disabled, so the layout stays as
		// it is until a later add.
		if(isActiveAndEnabled)
		{
			coroutineSetConnecter = CoroutineExtensions.WaitThenCallbackRoutine( 
					this, 0, () => 
					{
						UpdateConnecterByAdd( _ScrollElemntDummyList.Count - 1 );
						
						coroutineSetConnecter = null;
					
				});
		}
	}
	
	void UpdateConnecterByAdd(int aHeadId)
	{	
		int j = 0;
		int i = aHeadId;
		List<UIConnecter> uiConnecterList = new List<UIConnecter>();
		while(true)
		{
			// The walk stops once the pool is empty or the index has passed 0.
			if(_InactiveList.Count == 0)
				break;
			
			if(i < 0)
				break;

			// _Next points to the newer neighbour, which the previous iteration has already set
			// up, so each uiConnecterPrev is the connecter handled just before it; the newest
			// element (j == 0) has none.
			NewScrollElementDummyChat newScrollElementDummy = (NewScrollElementDummyChat)_ScrollElemntDummyList[i];
			NewScrollElementDummyChat prevElementDummy = (NewScrollElementDummyChat)newScrollElementDummy._Next;
			
			newScrollElementDummy.SetElement();
			
			if(j == 0)
			{
				newScrollElementDummy.uiConnecter._DirectionMode = UIConnecter.DirectionMode.up;
				newScrollElementDummy.uiConnecter.UpdateSize();
				
				newScrollElementDummy.uiConnecter.uiConnecterPrev = null;
			}
			else
			{
				
				newScrollElementDummy.uiConnecter.uiConnecterPrev = prevElementDummy.uiConnecter;
				newScrollElementDummy.uiConnecter._DirectionMode = UIConnecter.DirectionMode.up;
				newScrollElementDummy.uiConnecter.UpdateSize();
			}
			
			uiConnecterList.Add( newScrollElementDummy.uiConnecter );
			--i;
			
			// While the user is not dragging, leftover momentum is cleared so the list does not
			// drift during the relayout.
			if(!_UIScrollView.isDragging)
				_UIScrollView._Move = Vector2.zero;
			
			++j;

		}
		
	
		CoroutineExtensions.WaitThenCallbackRoutine( 
					SingletonExecInEditNoUpdate<GameCoreRoot>.instance, 
					()=>{
						
						float panelUIPanelSize = 0.0f;
						
						float maxYSize = _UIScrollView.panel.GetViewSize().y;
						
						foreach(UIConnecter eachConnecter in uiConnecterList)
						{			
							// The list is ordered newest first, so only the newest connecter is
							// placed directly, at _V3PosMin.y plus clipSoftness.y scaled by
							// lossyScale.y. With panelUIPanelSize left at 0 and a positive view
							// height, the first branch lowers it by half the view height, for
							// example 200 for a 400 view. All other connecters call UpdatePos.
							if(eachConnecter == uiConnecterList[0])
							{
								Transform eachConnecterTran = eachConnecter.transform;
								eachConnecterTran.SetPositionY( _V3PosMin.y + _UIPanel.clipSoftness.y * transform.lossyScale.y );
								
								if(maxYSize > panelUIPanelSize)
								{
									Vector3 move = eachConnecterTran.position;
									move.y -= (maxYSize-panelUIPanelSize)/2.0f;
									eachConnecterTran.position = move;
								}
								else if(maxYSize < panelUIPanelSize)
								{
									Vector3 move = eachConnecterTran.position;
									move.y += (panelUIPanelSize-maxYSize);
									eachConnecterTran.position = move;
								}
								
							}
							else
							{
								eachConnecter.UpdatePos();
							}
						}
					} 
			);
	}
	
	
	
	public override void CreateNewScrollElement<T>(T aObj, bool isResetPos=true)
	{
		_UIScrollView.enabled = true;
		GameObject obj=new GameObject(_ElementCnt.ToString());
		
	
		NewScrollElementDummyChat dummyElement = obj.AddComponent<NewScrollElementDummyChat>();
		dummyElement._ElementNumber = _ElementCnt;
		dummyElement._Obj = aObj;
		dummyElement._UIPanel = _UIPanel;
		dummyElement.transform.parent = transform;
		dummyElement.transform.localScale = Vector3.one;
		
		// The new dummy is linked after the current last one: its _Prev is the old last dummy, and
		// the old last dummy's _Next becomes the new one.
		if(_ScrollElemntDummyList.Count != 0)
		{
			dummyElement._Prev = _ScrollElemntDummyList[_ScrollElemntDummyList.Count - 1];
			(_ScrollElemntDummyList[_ScrollElemntDummyList.Count - 1])._Next = dummyElement;
		}
		
		_ScrollElemntDummyList.Add( dummyElement );
		
		dummyElement.Init( this );
		
		UpdateConnecterByAddReq();
		
		// The counter is incremented last, so the first element is numbered and named 0.
		_ElementCnt++;

	}
	
	public override bool InOutCheck(NewScrollElementDummy aNewScrollElementDummy)
	{
		return false;
	}
	
	protected override void SetElemntPos(int aId)
	{

	}
	

}
