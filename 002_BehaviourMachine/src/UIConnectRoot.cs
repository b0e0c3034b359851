/*
 * At start this finds every UIConnecter below the object, sorts them by name and links each one to
 * the one before it. Each then updates its position, in that order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
/// <summary>
/// UIConnectRoot.
/// </summary>
public class UIConnectRoot:EarlyManagedExecInEdit
{

	public List<UIConnecter> _UIConnecterList=new List<UIConnecter>();

	static Comparison<UIConnecter> aka=delegate(UIConnecter a, UIConnecter b) {
		return string.Compare(a.name,b.name);
	};
	protected override void StartRun ()
	{
		base.StartRun ();
		_UIConnecterList.AddRange(GetComponentsInChildren<UIConnecter>());
		_UIConnecterList.Sort(aka);
		
		// The first connecter in name order gets no uiConnecterPrev.
		for(int i=_UIConnecterList.Count-1;i>=0;i--){
			
			if(i-1>=0){
				
				_UIConnecterList[i].uiConnecterPrev=_UIConnecterList[i-1];
			}
		}


		for(int i=0;i<_UIConnecterList.Count;i++){
			
			_UIConnecterList[i].UpdatePos();
		}


	}

}
