using UnityEngine;

/// <summary>
/// Applies decaying momentum to the UIScrollView on the same object every LateUpdate while _Slip is
/// set. The off-axis part of _Move is cleared and the view is kept within bounds. _Move then
/// shrinks by 0.925 per frame, so 10 becomes 9.25 and then about 8.56, until its length is 0.001 or
/// less, when it is zeroed; finally the view moves by it.
/// </summary>
public class UIScrollSlip : EarlyManagedExecInEdit
{
	[ReadOnly]
	public UIScrollView _UIScrollView;
	
	public bool _Slip = true;

	public bool slip{set{_Slip = value;}}
	
	public void StopMoveMagnitude()
	{
		_UIScrollView._Move = Vector3.zero;
	}

	protected override void LateUpdateRun()
	{
		if(!_UIScrollView)
			_UIScrollView = GetComponent<UIScrollView>();
		
		if(!_Slip)
			return;
		
		switch (_UIScrollView.movement)
		{
			case UIScrollView.Movement.Vertical:
				_UIScrollView._Move.x = 0.0f;
				_UIScrollView.RestrictWithinBounds(true, false, true);
				break;
			case UIScrollView.Movement.Horizontal:
				_UIScrollView._Move.y = 0.0f;
				_UIScrollView.RestrictWithinBounds(true, true, false);
				break;
			// Custom movement clears x as Vertical does, but restricts both axes.
			case UIScrollView.Movement.Custom:
				_UIScrollView._Move.x = 0.0f;
				_UIScrollView.RestrictWithinBounds(true, true, true);
				break;
		}
		
		if(_UIScrollView._Move.magnitude > 0.001f)
		{
			_UIScrollView._Move *= 0.925f;
		}
		else
		{
			_UIScrollView._Move = Vector3.zero;
		}
		
		_UIScrollView.MoveAbsolute(_UIScrollView._Move);
	}
}
