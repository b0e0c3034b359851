/*
 * Base class for filter and sort pick dialogs. Each subclass maps a mode value to an index in
 * buttons, Start highlights the button for the preset value, and a pick sets value and calls
 * Close. Close plays a sound and waits, then runs the registered finish callbacks, fades the panel
 * out and destroys the dialog.
 */
using UnityEngine;
using System.Collections.Generic;



public abstract class Panel_FilterSortDialogBase : MonoBehaviour
{
	public ObderelUIToggleButtonColorState[] buttons;


	/// <summary> dialog結果 </summary>
	[System.NonSerialized]
	public int value;
	List<EventDelegate> mTemp = null;
	private List<EventDelegate> onFinished = new List<EventDelegate>();


	public UILabel chosen
	{
		get
		{
			// Returns the UILabel of the first child of the first highlighted button, or null when
			// no button is highlighted.
			for( int i = 0; i < this.buttons.Length; i++ )
			{
				if( this.buttons[i].hilighted == true )
				{
					return this.buttons[i].transform.GetChild(0).gameObject.GetComponent<UILabel>();
				}
			}
			return null;
		}
	}

	public void SetOnFinished(EventDelegate.Callback del)
    {
       EventDelegate.Set(onFinished, del);
    }	

	public ObderelUIToggleButtonColorState GetByValue( int value )
	{
		return this.buttons[valueToIndex( value )];
	}
	
	protected abstract int valueToIndex( int value );
	
	protected virtual void Start()
	{
		this.buttons[valueToIndex( this.value )].hilighted = true;
	}
	
	public void OnClose()
	{
		this.Close();
	}
	
	public virtual void Close( float delay = 0 )
	{
		if( SingletonMonoBehaviour<SoundManager>.hasInstance == true )
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1);

		CoroutineExtensions.WaitThenCallbackRoutine(this, 2, () =>
        {
            if (this.onFinished != null)
            {
                // A new list is swapped in before Execute, so callbacks registered during
                // execution go to that new list. Afterwards only delegates that are not one-shot
                // are re-added, so each one-shot delegate fires a single time.
                mTemp = onFinished;

                onFinished = new List<EventDelegate>();

                EventDelegate.Execute(mTemp);

                for (int i = 0; i < mTemp.Count; ++i)
                {
                    EventDelegate ed = mTemp[i];
                    if (ed != null && !ed.oneShot)
                    {
                        EventDelegate.Add(this.onFinished, ed, ed.oneShot);
                    }
                }
                mTemp = null;  
            }	

			TweenAlpha tweenAlpha = this.GetComponent<TweenAlpha>();
			// The fade starts only when it is not already running, so a second Close does not
			// restart it.
			if( tweenAlpha.enabled == false )
			{
				UIPanel panel = this.GetComponent<UIPanel>();
				tweenAlpha.from = panel.alpha;
				tweenAlpha.to = 0;
				tweenAlpha.enabled = true;
				tweenAlpha.delay = delay;
				tweenAlpha.SetOnFinished( OnCloseFinished );
			}
		} );
	}
	
	private void OnCloseFinished()
	{
		DialogManager.gLastCreateSortDialog = null;
		GameObject.Destroy( this.gameObject );
	}
}
