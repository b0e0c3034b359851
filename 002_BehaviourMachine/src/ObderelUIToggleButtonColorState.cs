/*
 * Makes a group of NGUI buttons behave like radio buttons: clicking one clears hilighted on every
 * script in others, then marks itself. While a button is hilighted, Update forces its UIButton
 * state to Pressed every frame, so the pressed look persists.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class ObderelUIToggleButtonColorState : MonoBehaviour
{
	private UIButton _self = null;	//　呼ばれたオブジェクトのUIButtonコンポーネント  
	public ObderelUIToggleButtonColorState[] others;   //　自身を含む他のボタンのLinkButtonスクリプト  
	
	private bool _hilighted = false;	//　押されたら true になるフラグ　
	
	public bool hilighted
	{
		get
		{
			return _hilighted;
		}
		set
		{
			_hilighted = value;
			// _self is only fetched in Awake, so setting hilighted before then stores the flag but
			// skips the state change.
			if(_self) {
				if(_hilighted)
				{
					_self.state = UIButtonColor.State.Pressed;
				}
				else
				{
					_self.state = UIButtonColor.State.Normal;
				}
			}
		}
	}
	
	/// <summary>
	/// UIButtonコンポーネントを取得する
	/// </summary>
	/// <value>The button.</value>
	public UIButton button
	{
		get
		{
			return _self;
		}
	}

	///  
	/// //ゲーム起動時にUIButtonコンポーネントをセットする  
	///  
	void Awake ()
	{
		if (_self == null)
		{
			_self = GetComponent<UIButton>();
		}
		
	}
	
	///  
	/// //押された場合はPressedをセットして状態を維持する  
	///  
	void Update()
	{
		if (_hilighted)
		{   //押されていたら  
			_self.state = UIButtonColor.State.Pressed;  
		}
	}
	
	/// 
	/// ボタンを押したら他の物を戻し、自分だけ押された状態にする
	/// 
	public void OnClicked()
	{   //クリックされたら  
		foreach (ObderelUIToggleButtonColorState other in others)
		{   //自分を含む他のボタンのLinkButtonクラスのスクリプト郡を一つずつ参照する  
			other.hilighted = false;  //全て戻す  
		}
		// 自分自身
		hilighted = true;
	}
}
