/*
 * Fades a UI panel in and out with a LeanTween alpha tween, tracking progress in _Seq. While a
 * transition runs, the TownUIManager blocker is held on for this object. Open adds a UIPanel on
 * first use and fades it from 0 to 1, or with aGotoOther jumps straight to open. Close either
 * tweens the panel to transparent and deactivates it, or runs a screen-wide black fade during
 * which the object is hidden or its children destroyed and unused assets released. In both methods
 * aOnDone runs once the transition finishes.
 */
using System;
using UnityEngine;

public class UIFade : MonoBehaviour
{
	/// <summary>
	/// open and close are settled states; opening and closing last from the call until the
	/// transition completes.
	/// </summary>
	public enum Seq
	{
		open ,
		opening ,
		close ,
		closing ,
	}
	
	private UIPanel _UIPanel;
	/// <summary>
	/// Handle of the running tween, kept so that a new transition can cancel it. Each completion
	/// callback clears it.
	/// </summary>
	private LTDescr _LTDescr;
	
	public Seq _Seq = Seq.close;
	
	/// <summary>
	/// Always returns true. The blocker is raised before any fade and lowered on the completion
	/// path.
	/// </summary>
	public Boolean Open(Action aOnDone = null, Boolean aGotoOther = false)
	{
		gameObject.SetActive(true);
		if (!_UIPanel)
		{
			_UIPanel = gameObject.AddComponent<UIPanel>();
			_UIPanel.depth = 1 ;
			_UIPanel.gameObject.layer = LayerMask.NameToLayer("TransparentFX");
		}
		
		_Seq = Seq.opening;
		if(SingletonMonoBehaviour<TownUIManager>.instance)
		{
			SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(gameObject, true);
		}
		
		// A normal open restarts from transparent and cancels any unfinished tween, so two tweens
		// never drive alpha at once. With aGotoOther the current alpha is left as it is.
		if (!aGotoOther)
		{
			_UIPanel.alpha = 0 ;
			
			if (_LTDescr != null)	
			{
				_LTDescr.cancel();
				_LTDescr = null;
			}
		}
		
		if (!aGotoOther)
		{
			// Alpha goes from 0 to 1 over 0.3 s after a 0.08 s delay, so the panel is fully shown
			// about 0.38 s after the call.
			_LTDescr = LeanTween.value(gameObject, val =>
				{
					_UIPanel.alpha = val ;
				}, 
				0f, 1f, 0.3f)
				.setDelay(0.08f)
				.setOnComplete(()=>
				{
					if(SingletonMonoBehaviour<TownUIManager>.instance)
					{
						SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(gameObject, false);
					}
					_Seq = Seq.open;
					
					if (aOnDone != null)
					{
						aOnDone();
						aOnDone = null ;
					}
					
					_LTDescr = null;
				});
		}
		else
		{
			{
				// With aGotoOther the open completes inside this call, so aOnDone runs before Open
				// returns.
				if(SingletonMonoBehaviour<TownUIManager>.instance)
				{
					SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(gameObject, false);
				}
				_Seq = Seq.open;
				
				if (aOnDone != null)
				{
					aOnDone();
					aOnDone = null ;
				}
				
				_LTDescr = null;
			}
			
		}
		
		return true;
	}

	public void Close(Action aOnDone = null,Boolean aGotoOther = false)
	{
		if(SingletonMonoBehaviour<TownUIManager>.instance)
		{
			SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(gameObject, true);
		}
		_Seq = Seq.closing;
		
		// Only "UI_Base" without aGotoOther and the area and quest select bodies fade their own
		// panel. Every other name, and "UI_Base" with aGotoOther, takes the screen-wide black fade
		// below.
		if (((name == "UI_Base") && (!aGotoOther)) || (name == "parts_body_area_select") || (name == "parts_body_quest_select"))
		{
			if (_LTDescr != null)
			{
				_LTDescr.cancel();
				_LTDescr = null;
			}
		
			// The panel may not exist yet if Open never ran, so it is created here with the same
			// depth and layer that Open uses.
			if (!_UIPanel)	_UIPanel = gameObject.AddComponent<UIPanel>();
			_UIPanel.depth = 1 ;
			_UIPanel.gameObject.layer = LayerMask.NameToLayer("TransparentFX");
			
			_LTDescr = LeanTween.value(gameObject, val =>
				{
					_UIPanel.alpha = val ;
				}, 
				1f, 0f, 0.3f)
				.setOnComplete(()=>
				{
					if(SingletonMonoBehaviour<TownUIManager>.instance)
					{
						SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(gameObject, false);
					}
					_Seq = Seq.close;
					
					if (aOnDone != null)
					{
						aOnDone();
						aOnDone = null ;
					}
					// Deactivation follows aOnDone, so the callback still runs while the object is
					// active.
					gameObject.SetActive(false);
					
					_LTDescr = null;
				});
		}
		else
		{
			// Screen-wide path: the work below runs in the FadeBlack callback, and the black
			// screen is lifted later by FadeBlack(false, ...).
			FadeManager.FadeBlack(true, 0.1f, () =>
			{
				_Seq = Seq.close;
				
				if (aOnDone != null)
				{
					aOnDone();
					aOnDone = null ;
				}
				
				// Reusable screens ("UI_Base" in the town scene and the listed body names) are
				// only hidden; the fade back and the blocker release follow 0.2 s later. All other
				// screens are torn down in the else branch.
				if( ( SceneManager._isTownScene && (name == "UI_Base") ) ||
					(name ==  "parts_body_area_select") ||(name == "parts_body_quest_select") ||(name == "parts_body_reward") || (name == "parts_body_ranking"))
				{
					gameObject.SetActive(false);
					
					GameCoreRoot.instance.WaitThenCallbackRoutine(0.2f , () =>
						{
							FadeManager.FadeBlack(false, 0.2f);
							if(SingletonMonoBehaviour<TownUIManager>.instance)
							{
								SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(gameObject, false);
							}
						});
				}
				else
				{
					//破棄される前に中身をすべて削除する
					for (int i = 0; i < transform.childCount; i++)
					{
						// Destroy is deferred to the end of the frame, so childCount stays fixed
						// during this loop and i visits every child.
						Destroy(transform.GetChild(i).gameObject);
					}

					UIPanel uiPanel = GetComponent<UIPanel>();
					
					if( uiPanel != null )
					{
						gameObject.RemoveComponent<UIPanel>();
					}

					// ここで読み込んだアセットをほぼ全部開放する
					Resources.UnloadUnusedAssets();

					// ガベージもためない
					GC.Collect();
					SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(gameObject, false);
					
					// Once assets are released, the black screen is lifted after 0.3 s.
					GameCoreRoot.instance.WaitThenCallbackRoutine(0.3f , () =>
						{
							FadeManager.FadeBlack(false, 0.1f);
						});
				}
			} ,
			false , false);
		} 
	}
}
