/*
 * Switches between a fixed list of view controller screens, keeping one current page and a stack
 * of earlier pages for going back. Awake hides every listed controller, and Start opens the first
 * one if it is set. ChangeScenes pushes the current page, hides it and shows the target, while
 * BackScenes pops the stack. Showing a page passes its stored args to the controller and fades its
 * UIPanel in; hiding is an immediate deactivation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PanelSwitcher : SingletonMonoBehaviour<PanelSwitcher>
{
	protected Page _currentPage;

	/// <summary>
	/// 画面一覧
	/// </summary>
	public List<BaseViewController> _ViewControllers;
	public BaseViewController _FirstPanelViewController;
	[HideInInspector]
	public bool IsBack = false;
	protected Stack<Page> _pageStack = new Stack<Page>();

	protected override void Awake()
	{
		base.Awake();

		_ViewControllers.ForEach( (con) =>
                             {
			con.gameObject.SetActive( false );
			} 
		);
	}

	void Start()
	{
		if( _FirstPanelViewController != null )
		{
			ChangeScenes( _FirstPanelViewController.GetType() );
		}
	}

	public T GetViewControlelr<T>() where T : BaseViewController
	{
		// First throws when no controller of exactly type T is in the list, because subclasses of
		// T do not match the type check.
		return (T) _ViewControllers.Where( (con) => con.GetType() == typeof(T) ).First();
	}

	public void ChangeScenes<T>( params object[] args ) where T : BaseViewController
	{
		ChangeScenes( GetViewControlelr<T>(), args );
	}

	public void ChangeScenes( System.Type t, params object[] args )
	{
		if( t != null )
		{
			BaseViewController con = _ViewControllers.Where( (BaseViewController c) => 
                                                            c.GetType() == t ).First();

			ChangeScenes( con, args );
		}
		else
		{
			CloseScenes();
		}

    }

	/// <summary>
	/// シーンを閉じる
	/// </summary>
	void CloseScenes()
	{
		if (_currentPage != null)
		{
			// The closed page is pushed before it is hidden so that BackScenes can reopen it.
			_pageStack.Push(_currentPage);
			
			ClosingEffect(_currentPage.panel_obj);
		}
		
		// A page with no panel object makes SetSceneOnCurrent set the current page to null.
		SetSceneOnCurrent(new Page(null,null));
	}

	/// <summary>
	/// シーンを変更する
	/// </summary>
	void ChangeScenes( BaseViewController target, params object[] args )
	{
		if (_currentPage != null )
		{
			// The page is pushed even when the target is already showing, so going back returns to
			// that same screen.
			_pageStack.Push( _currentPage );

			//既に表示されているシーンなら
			if (target.Equals(_currentPage.view_con))
			{
				RemovePreviousStack();
				// When the screen is already showing, it is hidden and then shown again from the
				// callback, so the fade-in and the new args apply to it.
				ClosingEffect(_currentPage.panel_obj, () =>
				{
					SetSceneOnCurrent(new Page(target, target.gameObject, args));
				});
				return;
			}
			
			ClosingEffect(_currentPage.panel_obj);
		}

		SetSceneOnCurrent (new Page(target, target.gameObject, args));
	}

	/// <summary>
	/// シーンを一つ戻す
	/// </summary>
	public void BackScenes()
	{
		if( _pageStack.Count > 0 )
		{
			if( _currentPage != null )
				ClosingEffect(_currentPage.panel_obj);
			// IsBack is true only during this SetSceneOnCurrent call, so code reached from it can
			// tell a back move from a forward one.
			IsBack = true;
			SetSceneOnCurrent( _pageStack.Pop() );
			IsBack = false;
		}
		else
		{
			// With no history the screen is closed and _currentPage becomes null, so a later
			// OnBack throws a null reference.
			if( _currentPage != null )
				ClosingEffect(_currentPage.panel_obj);
			_currentPage = null;
		}
	}
	
	/// <summary>
	/// 現在のシーンに値を設定する
	/// </summary>
	protected virtual void SetSceneOnCurrent( Page page )
	{
		if( page == null || page.panel_obj == null )
		{
			_currentPage = null;
			return;
		}

		// SetPageMoveArgs is called only when there is at least one arg; an empty or null array
		// skips it.
		if (page.args != null && page.args.Count() > 0)
		{
			page.panel_obj.GetComponent<BaseViewController>().SetPageMoveArgs( page.args );
		}
		_currentPage = page;
		
		GameObject obj = page.panel_obj;


		obj.SetActive(true);
		OpeningEffect(obj);
	}

	void OpeningEffect(GameObject obj, System.Action callback = null )
	{
		UIPanel panel = obj.GetComponent<UIPanel>();
		panel.alpha = 0;
		// The fade is tied to obj, starts after 0.08 s and lasts 0.15 s, and the callback runs
		// when it completes.
		LeanTween.value( obj, ( float val ) =>
		                {
							panel.alpha = val;
						}, 0, 1, 0.15f ).setDelay( 0.08f ).setOnComplete( ()=>
						{
							if( callback != null )
								callback();
						} );
	}

	void ClosingEffect( GameObject obj, System.Action callback = null )
	{
		// Hiding has no animation: the object is deactivated and the callback runs at once.
		obj.SetActive( false );
		if( callback != null ) 
			callback();
	}
	
	public void RemovePreviousStack()
	{
	}
	
	public void RemoveCurrentSceneArgs()
	{
		// The stack holds this same Page object, so a later return to it through BackScenes passes
		// no args.
		_currentPage.args = null;
	}

	public void OnBack()
	{
		_currentPage.panel_obj.SendMessage( "OnBack" );
	}
	
	/// <summary>
	/// A history entry holding the controller, the GameObject shown for it and the args handed to
	/// it when shown.
	/// </summary>
	protected class Page
	{
		public BaseViewController		view_con;
		public GameObject				panel_obj;
		public object[]					args;
		
		public Page()
		{}
		
		public Page(BaseViewController con, GameObject obj = null, object[] args = null)
		{
			view_con = con;
			panel_obj = obj;
			this.args = args;
		}
	}
}
