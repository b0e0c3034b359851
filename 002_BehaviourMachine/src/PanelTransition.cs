/*
 * Animates an NGUI widget in and out with LeanTween fades, scales and horizontal slides. OnEnable
 * records the local position as the rest position, and MoveOut and MoveIn end in ResetTransform,
 * which snaps back there at full alpha and unit scale. CheckWidget fetches the widget and forces
 * it, any UIPanel and this script enabled before animating.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class PanelTransition : MonoBehaviour 
{
	public enum Direction
	{
		NONE=0,
		LEFT,
		RIGHT,
	}

	public Direction _Direction;
	public float _MoveX;

	UIWidget _widget;

	public bool _Init;		// NGUIの仕様バグにより、初期位置回りがうまくいかないので……
	/// <summary>
	/// Rest position, captured on each OnEnable and restored by ResetTransform.
	/// </summary>
	Vector3 _defaultLocalPos = Vector3.zero;


	void OnEnable()
	{
		_defaultLocalPos = transform.localPosition;

		CheckWidget();
		_widget.updateAnchors = UIRect.AnchorUpdate.OnStart;	// OnStartにしないとアンカーのポジションが更新されないバグ。
		_widget.ResetAnchors();
	}

	void CheckWidget()
	{
		if(_widget==null)
		{
			_widget = GetComponent<UIWidget>();
		}

		// UIWidgetが無効なことで無かったことにされないようにしておく
		UIPanel pn = GetComponent<UIPanel>();
		if(pn)
		{
			pn.enabled = true;
		}
		enabled = true;
		_widget.enabled = true;

	}



	/// <summary>
	/// CheckWidget runs first because the object may still be inactive, so OnEnable has not yet
	/// fetched the widget; the callback runs when the 0.2 s fade ends.
	/// </summary>
	public void Show(System.Action callback=null)
	{

		CheckWidget();


		{
			_widget.alpha = 0.3f;
			LeanTween.value(gameObject, (val)=>{
				_widget.alpha = val;
			}, 0.3f, 1.0f, 0.2f).setOnComplete(callback);
		}

		{
			transform.localScale = Vector3.one * 0.98f;
			LeanTween.scale(gameObject, Vector3.one, 0.15f);
		}

		gameObject.SetActive(true);
	}

	/// <summary>
	/// Skips CheckWidget, so _widget must already be set by OnEnable or an earlier call;
	/// deactivation and the callback wait for the 0.2 s fade to 10%.
	/// </summary>
	public void Hide(System.Action callback=null, bool deactivateGameobject=true)
	{
		{
			LeanTween.value(gameObject, (val)=>{
				_widget.alpha = val;
			}, 1.0f, 0.1f, 0.2f).setOnComplete(()=>{
				if(deactivateGameobject)
				{
					gameObject.SetActive(false);
				}
				if(callback!=null)
				{
					callback();
				}
			});
		}

		{
			LeanTween.scale(gameObject, Vector3.one*0.9f, 0.15f);
		}
	}


	/// <summary>
	/// The 0.6 s slide drives completion; its ResetTransform returns the panel to rest at full
	/// alpha before the callback.
	/// </summary>
	public void MoveOut(System.Action callback=null)
	{
		// ちょっと大きくなる

		{
			LeanTween.value(gameObject, (val)=>{
				_widget.alpha = val;
			}, 1.0f, 0.3f, 0.6f).setEase(LeanTweenType.easeOutQuart);
		}

		{
			LeanTween.scale(gameObject, Vector3.one*1.03f, 0.2f).setEase(LeanTweenType.easeOutQuart);
		}

		{
			LTDescr descr = null;
			float x = transform.localPosition.x;

			// Only LEFT and RIGHT slide the panel; with NONE the tween keeps X where it is.
			switch(_Direction)
			{
			// Example: X 50, _MoveX 200: LEFT tweens to -150, RIGHT to 250.
			case Direction.LEFT:descr = LeanTween.moveLocalX(gameObject, x-_MoveX, 0.6f);break;
			case Direction.RIGHT:descr = LeanTween.moveLocalX(gameObject, x+_MoveX, 0.6f);break;
			default:descr = LeanTween.moveLocalX(gameObject, x, 0.6f);break;

			}

			descr.setEase(LeanTweenType.easeInOutCubic).setOnComplete(()=>{

				ResetTransform();

				if(callback!=null)
				{
					callback();
				}
			});
		}
	}
	
	/// <summary>
	/// Starts at 30% alpha and 103% scale, then settles to full alpha and unit scale while sliding
	/// to the X saved at the last OnEnable.
	/// </summary>
	public void MoveIn(System.Action callback=null)
	{
		// ちょっと大きくから普通

		CheckWidget();


		{
			_widget.alpha = 0.3f;
			LeanTween.value(gameObject, (val)=>{
				_widget.alpha = val;
			}, 0.3f, 1.0f, 0.2f).setEase(LeanTweenType.linear);
		}

		{
			transform.localScale = Vector3.one*1.03f;
			LeanTween.scale(gameObject, Vector3.one, 0.3f).setEase(LeanTweenType.easeInCubic);
		}

		{
			LTDescr descr = null;


			// As in MoveOut, Direction.NONE does not offset the panel before the tween.
			switch(_Direction)
			{
			case Direction.LEFT:transform.AddLocalPositionX(-_MoveX);descr = LeanTween.moveLocalX(gameObject, _defaultLocalPos.x, 0.3f);break;
			case Direction.RIGHT:transform.AddLocalPositionX(_MoveX);descr = LeanTween.moveLocalX(gameObject, _defaultLocalPos.x, 0.3f);break;
			default:descr = LeanTween.moveLocalX(gameObject, _defaultLocalPos.x, 0.3f);break;
			}


			descr.setEase(LeanTweenType.easeOutQuad).setOnComplete(()=>{

				ResetTransform();

				if(callback!=null)
				{
					callback();
				}

			});
		}
	}

	public void ResetTransform()
	{
		CheckWidget();

		transform.localPosition = _defaultLocalPos;
		transform.localScale = Vector3.one;

		_widget.alpha = 1.0f;
	}

}
