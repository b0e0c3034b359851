/*
 * Turns a draggable NGUI button into a direction input. OnPress captures one touch and its
 * position; OnDrag moves the graphic within a 0.15-unit circle around its start and sorts the drag
 * direction into a code; each frame Update turns that code into Pressed on buttonA, buttonB or
 * buttonSP. Release snaps the graphic back and clears the state, and the three button objects keep
 * their sprites and colliders off while this component is enabled, restored on disable.
 */
using UnityEngine;

public class SlideButton : MonoBehaviour
{
	private Vector3 origin;
	private Transform upOn;
	private Transform upOff;
	private Transform donwOn;
	private Transform donwOff;
	private Transform leftOn;
	private Transform leftOff;
	private Transform rightOn;
	private Transform rightOff;
	
	private UICamera.MouseOrTouch touch;
	private int touchID;
	private Vector3 touchPoint;
	private float angle;
	private float distance;

	/// <summary>
	/// Direction code: 0 tap, 1 positive-y quadrant, 2 negative-x quadrant, 3 positive-x quadrant,
	/// 4 negative-y quadrant.
	/// </summary>
	private int i;
	
	public ButtonPrefabStorage buttonA;
	public ButtonPrefabStorage buttonB;
	public ButtonPrefabStorage buttonSP;
	
	// 初期実行
	void Start ()
	{
		DisableButton(buttonA.gameObject, false);
		DisableButton(buttonB.gameObject, false);
		// The SP button's first child is hidden as well as the SP button itself.
		DisableButton(buttonSP.transform.GetChild(0).gameObject, false);
		DisableButton(buttonSP.gameObject, false);
		
		// ボタンの位置情報を保存
		origin = transform.position;
		
		// ボタンのグラフィック保存
		upOn = transform.parent.Find("arrow_atk_up");
		// Clear toggles these siblings, so they must exist under the parent with these names.
		upOff = transform.parent.Find("arrow_atk_up_on");
		donwOn = transform.parent.Find("arrow_atk_down");
		donwOff = transform.parent.Find("arrow_atk_down_on");
		leftOn = transform.parent.Find("arrow_atk_left");
		leftOff = transform.parent.Find("arrow_atk_left_on");
		rightOn = transform.parent.Find("arrow_atk_right");
		rightOff = transform.parent.Find("arrow_atk_right_on");
	}
	
	// 更新処理
	void Update ()
	{
		// Past 0.05 units of drag, codes 1 and 2 press B and SP and codes 3 and 4 press nothing; a
		// held touch without such a drag presses A. Nothing here sets Pressed back to false;
		// OnDrag and Clear do.
		if (Mathf.Abs(distance) > 0.05f)
		{
			if(i == 1)
			{
				buttonB.Pressed = true;
			} else if(i == 2)
			{
				buttonSP.Pressed = true;
			}
		}
		else
		{
			if (touch != null)
			{
				if(i == 0)
				{
					buttonA.Pressed = true;
				}
			}
		}
	}
		
	/// <summary>
	/// 付与物に対して設定する操作ボタンorTouchパネルの
	/// OnPressイベント関数
	/// </summary>
	public void OnPress(bool press)
	{
		// オブジェクト上にTouchDown実行
		if (press && touch == null)
		{
			// タッチ状態を取得
			touchID = UICamera.currentTouchID;
			// Only a press while no touch is held is captured; the id lets release and drag ignore
			// other fingers.
			touch = UICamera.currentTouch;
			
			// タッチ座標を取得
			touchPoint = GetTouchPoint ();
			
			// 各関数リセット
			Clear (false);
		}
		// オブジェクト上からTouchUp実行
		else if (!press && touchID == UICamera.currentTouchID)
		{
			// The release counts only for the captured touch id.
			touch = null;
			
			// ボタンの位置をリセット
			transform.position = origin;
			
			Clear (true);
		}
	}

	/// <summary>
	/// 付与物に対して設定する操作ボタンorTouchパネルの
	/// OnDragイベント関数
	/// </summary>
	public void OnDrag(Vector2 delta)
	{
		// Drags from other fingers are ignored while a touch is held.
		if (touch != null && touchID != UICamera.currentTouchID)
		{
			return;
		}
		
		// ドラッグ中のボタン位置を算出して移動
		Vector3 pos = GetTouchPoint() - (touchPoint - origin);
		// 基準点からの距離
		distance = Mathf.Abs(Vector3.Distance(pos, origin));
		// 基準点からの角度
		angle = GetAngle(origin, pos);
		
		// 円の中にあるのか確認
		if (distance < 0.15f)
		{
			// タッチ中の座標に画像を表示
			transform.position = pos;
		}
		else
		{
			// 円の外に移動されたらボタン位置を
			// 距離0.15、角度はそのまま
			// 円の中の表示可能な座標に修正
			transform.position = GetPoint (angle, 0.15f) + origin;
		}
		
		// ボタンのリセット
		buttonA.Pressed = false;
		// Pressed is cleared on every drag, and Update sets it again from the new code.
		buttonB.Pressed = false;
		buttonSP.Pressed = false;
		
		// ドラック中だったら攻撃が動いた判定
		if (Mathf.Abs (distance) > 0.05f)
		{
			// 矢印オブジェクトの位置調整
			angle = angle - 45f;
			// Atan2 degrees lie in -180..180, so after subtracting 45 they lie in -225..135 and
			// each 90-degree band maps to one code: straight up, 90, becomes 45 and code 1; left,
			// 180, becomes 135 and code 2, as does anything under -180; right, 0, becomes -45 and
			// code 3. Exactly 0, 90, -90 or -180 keeps the previous code.
			if(angle > 0.0f && angle < 90.0f)
			{
				i = 1;
			}
			else if(angle > 90.0f && angle < 180.0f)
			{
				i = 2;
			}
			else if(angle < 0.0f && angle > -90.0f)
			{
				i = 3;
			}
			else if(angle < -90.0f && angle > -180.0f)
			{
				i = 4;
			}
			else if(angle < -180.0f)
			{
				i = 2;
			}
		}
		else
		{
			// Drags within 0.05 units count as a tap.
			i = 0;
		}
	}
	
	// 各関数リセット処理
	private void Clear(bool flg)
	{
		// Clear(false) on press shows the arrow_*_on children and hides the others; Clear(true) on
		// release does the reverse.
		i = 0;
		angle = 0.0f;
		distance = 0.0f;
		
		// ボタンのリセット
		buttonA.Pressed = false;
		buttonB.Pressed = false;
		buttonSP.Pressed = false;
		
		upOn.gameObject.SetActive(flg);
		upOff.gameObject.SetActive(!flg);
		leftOn.gameObject.SetActive(flg);
		leftOff.gameObject.SetActive(!flg);
		rightOn.gameObject.SetActive(flg);
		rightOff.gameObject.SetActive(!flg);
	}
	
	/// <summary>
	/// タッチ中の位置を返す処理
	/// </summary>
	private Vector3 GetTouchPoint ()
	{
		// ボタンのスクリーン位置を取得
		Vector3 origin = UICamera.currentCamera.WorldToScreenPoint (transform.position);
		// タッチ中のスクリーン位置をボタンの奥行きに変換
		Vector3 touchPoint = new Vector3(touch.pos.x, touch.pos.y, origin.z);
		// ワールド座標で戻す
		return UICamera.currentCamera.ScreenToWorldPoint(touchPoint);
	}
	
	/// <summary>
	/// 2点間の角度を返す処理
	/// </summary>
	private float GetAngle(Vector2 from, Vector2 to)
	{
		// 2点間の角度をラジアン(-π ~ π)で逆タンジェント求める
		float angle = Mathf.Atan2(to.y - from.y, to.x - from.x);
		// 値の上限、下限を「-180~180」の範囲に収める
		angle = angle * 57.29578f;
		return angle;
	}
		
	/// <summary>
	/// 角度と距離から二次元座標を返す処理
	/// </summary>
	private Vector3 GetPoint(float angle, float r)
	{
		// 角度をラジアンに
		float rad = angle * 0.017453292f;
		// 角度から長さを設定
		return (new Vector3 (Mathf.Cos(rad), Mathf.Sin(rad), 0)) * r;
	}
	
	/// <summary>
	/// Sets the sprite's and collider's enabled flag to toggle, skipping either when absent; the
	/// default false hides and disables the button.
	/// </summary>
	private void DisableButton(GameObject button, bool toggle = false)
	{
		UISprite sprButton = button.GetComponent<UISprite>();
		if (sprButton != null)
		{
			sprButton.enabled = toggle;
		}
		
		Collider colButton = button.GetComponent<Collider>();
		if (colButton != null)
		{
			colButton.enabled = toggle;
		}
	}
	
	void OnDisable()
	{
		DisableButton(buttonA.gameObject, true); 
		DisableButton(buttonB.gameObject, true);
		DisableButton(buttonSP.transform.GetChild(0).gameObject, true);
		DisableButton(buttonSP.gameObject, true);
	}
}
