/*
 * Spawns a copy of _GoInstantiate under the shared SingletonUIPanel the first time this object is
 * enabled at run time. The copy takes this object's local position, rotation and scale. In edit
 * mode the object renames itself after the assigned prefab.
 */
using System;

using UnityEngine;

public class UIInstantiater : EarlyManagedExecInEdit
{
	public String _Suffix;
	public GameObject _GoInstantiate;
	public GameObject _GoInstantiated;
	
	[HideInInspector]	public SingletonUIPanel _SingletonUIPanel;
	
	public Action _OnInstantiate;
	
	public Boolean _ActiveDefault = true;

	protected override void AwakeEdit()
	{
		name = "UIinstantiater";    
	}
	
	protected override void UpdateEdit()
	{
		if (_GoInstantiate)		name = _GoInstantiate.name;
	}
	
	protected virtual GameObject GetInstantiateObject()
	{
		if (_SingletonUIPanel == null)	_SingletonUIPanel = SingletonMonoBehaviour<SingletonUIPanel>.instance;
		
		GameObject tpGo = null;
		if (_SingletonUIPanel != null)	tpGo = _SingletonUIPanel.AddChildObject(_GoInstantiate);

		return tpGo;
	}
	
	protected override void OnEnableRun()
	{
		// Spawning happens once, because later enables see _GoInstantiated already set. If no
		// SingletonUIPanel exists, nothing is spawned and the next enable tries again.
		if (_GoInstantiated == null)
		{
			GameObject tpGo = GetInstantiateObject();
			
			if (tpGo != null)
			{
				tpGo.name = tpGo.name.Replace("(Clone)", String.Empty);
			    tpGo.transform.localPosition = gameObject.transform.localPosition;
			    tpGo.transform.localEulerAngles = gameObject.transform.localEulerAngles ;
			    tpGo.transform.localScale = gameObject.transform.localScale ;
				if (!_ActiveDefault)		tpGo.SetActive(false);
				
				if (_OnInstantiate != null)		_OnInstantiate();

				_GoInstantiated = tpGo;
			}
		}		
	}
	
	public void Activate(Boolean active = true)
	{
		if (_GoInstantiated != null)		_GoInstantiated.SetActive(active);
	}		
}
