/*
 * Places a widget against the edge of a leader connecter's widget. On each update, UpdateSize
 * measures this widget's world-space edges, and UpdatePos uses those measurements to move this
 * transform next to the leader in the chosen direction. Setting uiConnecterPrev also records this
 * connecter in the leader's _UIConnecterRefList, and ReleaseRef and the gizmo drawing read that
 * list. UpdateSize must run before UpdatePos, because the position is computed from the edge
 * distances UpdateSize caches.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIConnecter : EarlyManagedExecInEdit
{
	/// <summary>
	/// This is the backing field for uiConnecterPrev. Writing it directly, for example from the
	/// inspector, skips the reference-list bookkeeping that the property setter does.
	/// </summary>
	public UIConnecter _UIConnecterPrev;

	public UIWidget _TargetWidget;
	
	[ReadOnly]
	public float _WorldWidth;
	
	[ReadOnly]
	public float _WorldHeight;
	
	[ReadOnly]
	public float _WorldTopFromCenter;
	
	/// <summary>
	/// The four FromCenter values are unsigned distances from this connecter's own
	/// transform.position to the widget's edges. They are not measured from the widget's pivot, so
	/// the widget may sit offset below this transform.
	/// </summary>
	[ReadOnly]
	public float _WorldBottomFromCenter;
	
	[ReadOnly]
	public float _WorldLeftFromCenter;
	
	[ReadOnly]
	public float _WorldRightFromCenter;

	public bool _SyncParentPos;
	
	public enum DirectionMode
	{
		down,
		up,
		right,
		left,
	}
	
	public DirectionMode _DirectionMode;

	/// <summary>
	/// Holds the connecters that name this one as their leader. Entries are added and removed only
	/// through AddRef and RemoveRef, which keep each follower listed at most once.
	/// </summary>
	public List<UIConnecter> _UIConnecterRefList = new List<UIConnecter>();
	
	public UIConnecter uiConnecterPrev
	{
		get
		{
			return _UIConnecterPrev;
		}

		// A non-null value registers this connecter with the new leader. A null value unregisters
		// it from the current leader before the field is cleared.
		set
		{
			if(value != null)
			{
				value.AddRef(this);
			}
			else if(_UIConnecterPrev)
			{
				_UIConnecterPrev.RemoveRef(this);
			}

			_UIConnecterPrev = value;
		}
	}

	public void AddRef(UIConnecter aUIConnecter)
	{
		if(!_UIConnecterRefList.Contains(aUIConnecter))
		{
			_UIConnecterRefList.Add(aUIConnecter);
		}
	}
	
	public void RemoveRef(UIConnecter aUIConnecter)
	{
		if(_UIConnecterRefList.Contains(aUIConnecter))
		{
			_UIConnecterRefList.Remove(aUIConnecter);
		}
	}
	
	/// <summary>
	/// Detaches every follower. Each null assignment calls RemoveRef on this connecter, which
	/// shrinks the list while the loop is indexing it. The loop runs from the end, so removing the
	/// current entry does not shift any follower that is still to be visited.
	/// </summary>
	public void ReleaseRef()
	{
		for(int i=_UIConnecterRefList.Count-1; i>=0; i--)
		{
			_UIConnecterRefList[i].uiConnecterPrev = null;
		}
	}

	protected override void UpdateBoth()
	{
		// Size goes first because UpdatePos reads the FromCenter distances that UpdateSize has
		// just refreshed.
		base.UpdateBoth();
		UpdateSize();
		UpdatePos();
	}

	public void UpdateSize()
	{
		// The widget's anchors are refreshed before reading its width, height and position, so the
		// edges reflect this frame's layout.
		_TargetWidget.UpdateAnchors();
		_WorldWidth = Mathf.Abs(GetWorldRight().x - GetWorldLeft().x);
		_WorldHeight = Mathf.Abs(GetWorldTop().y - GetWorldBottom().y);
		_WorldTopFromCenter = Mathf.Abs(GetWorldTop().y - transform.position.y);
		_WorldBottomFromCenter = Mathf.Abs(GetWorldBottom().y - transform.position.y);
		_WorldLeftFromCenter = Mathf.Abs(GetWorldLeft().x - transform.position.x);
		_WorldRightFromCenter = Mathf.Abs(GetWorldRight().x - transform.position.x);
	}
	
	/// <summary>
	/// Only the axis of the chosen direction moves. For example, in down mode with the leader's
	/// bottom at y = 2 and _WorldTopFromCenter = 0.5, y becomes 1.5, so this widget's top edge
	/// lands on 2.
	/// </summary>
	public void UpdatePos()
	{
		if(_UIConnecterPrev)
		{
			switch(_DirectionMode)
			{
			case DirectionMode.down:
				transform.position = new Vector3(transform.position.x, _UIConnecterPrev.GetWorldBottom().y - _WorldTopFromCenter, transform.position.z);
				break;
				
			case DirectionMode.up:
				transform.position = new Vector3(transform.position.x, _UIConnecterPrev.GetWorldTop().y + _WorldBottomFromCenter, transform.position.z);
				break;

			case DirectionMode.right:
				transform.position = new Vector3(_UIConnecterPrev.GetWorldRight().x + _WorldLeftFromCenter, transform.position.y, transform.position.z);
				break;
				
			case DirectionMode.left:
				transform.position = new Vector3(_UIConnecterPrev.GetWorldLeft().x - _WorldRightFromCenter, transform.position.y, transform.position.z);
				break;
			}
			 
		}

		// The widget is re-anchored after the move so its geometry follows the new position.
		_TargetWidget.UpdateAnchors();

		// Moves the parent to the computed position and zeroes the local offset. The world
		// position stays the same, but the parent now carries it.
		if(transform.parent && _SyncParentPos)
		{
			transform.parent.position = transform.position;
			transform.localPosition = Vector3.zero;
		}
	 }
	
	/// <summary>
	/// A top-row pivot is already the top edge, and a bottom-row pivot needs the full scaled height
	/// added. Centre, left and right pivots need half of it. For example, with height 100,
	/// lossyScale.y 0.01 and a bottom pivot at y = 0, the top is at y = 1.
	/// </summary>
	Vector3 GetWorldTop()
	{
		switch(_TargetWidget.pivot)
		{
		case UIWidget.Pivot.TopLeft:
		case UIWidget.Pivot.Top:
		case UIWidget.Pivot.TopRight:
			return _TargetWidget.transform.position;
			
		case UIWidget.Pivot.BottomLeft:
		case UIWidget.Pivot.Bottom:
		case UIWidget.Pivot.BottomRight:
			return _TargetWidget.transform.position + Vector3.up * _TargetWidget.height * _TargetWidget.transform.lossyScale.y;
		}
		 
		return _TargetWidget.transform.position + Vector3.up * _TargetWidget.height * _TargetWidget.transform.lossyScale.y * 0.5f;
	}
	
	Vector3 GetWorldBottom()
	{
		switch(_TargetWidget.pivot)
		{
		case UIWidget.Pivot.TopLeft:
		case UIWidget.Pivot.Top:
		case UIWidget.Pivot.TopRight:
			return _TargetWidget.transform.position - Vector3.up * _TargetWidget.height * _TargetWidget.transform.lossyScale.y;
			
		case UIWidget.Pivot.BottomLeft:
		case UIWidget.Pivot.Bottom:
		case UIWidget.Pivot.BottomRight:
			return _TargetWidget.transform.position;
		}

		return _TargetWidget.transform.position - Vector3.up * _TargetWidget.height * _TargetWidget.transform.lossyScale.y * 0.5f;
	}
	
	/// <summary>
	/// Mirrors the vertical edge lookups on the x axis. Left-column pivots are the left edge, and
	/// right-column pivots sit one scaled width to the right.
	/// </summary>
	Vector3 GetWorldLeft()
	{
		switch(_TargetWidget.pivot)
		{
		case UIWidget.Pivot.TopLeft:
		case UIWidget.Pivot.Left:
		case UIWidget.Pivot.BottomLeft:
			return _TargetWidget.transform.position;
			
		case UIWidget.Pivot.TopRight:
		case UIWidget.Pivot.Right:
		case UIWidget.Pivot.BottomRight:
			return _TargetWidget.transform.position - Vector3.right * _TargetWidget.width * _TargetWidget.transform.lossyScale.x;
		}

		return _TargetWidget.transform.position - Vector3.right * _TargetWidget.width * _TargetWidget.transform.lossyScale.x * 0.5f;
	}

	Vector3 GetWorldRight()
	{
		switch(_TargetWidget.pivot)
		{
		case UIWidget.Pivot.TopLeft:
		case UIWidget.Pivot.Left:
		case UIWidget.Pivot.BottomLeft:
			return _TargetWidget.transform.position + Vector3.right * _TargetWidget.width * _TargetWidget.transform.lossyScale.x;
			
		case UIWidget.Pivot.TopRight:
		case UIWidget.Pivot.Right:
		case UIWidget.Pivot.BottomRight:
			return _TargetWidget.transform.position;
		}
		
		return _TargetWidget.transform.position + Vector3.right * _TargetWidget.width * _TargetWidget.transform.lossyScale.x * 0.5f;
	}

	/// <summary>
	/// Gizmos are drawn only while a leader is set. Magenta marks down and left, green marks up and
	/// right. A sphere marks this widget and a cube marks the leader's widget, with a line running
	/// halfway toward the leader. Black half-lines point toward each follower.
	/// </summary>
	void OnDrawGizmos()
	{
		if(_UIConnecterPrev)
		{
			if(_DirectionMode == DirectionMode.down || _DirectionMode == DirectionMode.left)
			{
				Gizmos.color = Color.magenta;
			}
			else
			{
				Gizmos.color = Color.green;
			}

			Gizmos.DrawWireSphere(_TargetWidget.transform.position, 0.025f);
			Gizmos.DrawWireCube(_UIConnecterPrev._TargetWidget.transform.position, 0.05f * Vector3.one);

			var lPoint = Vector3.Lerp(_TargetWidget.transform.position, _UIConnecterPrev._TargetWidget.transform.position, 0.5f);

			Gizmos.DrawLine(_TargetWidget.transform.position, lPoint);

			Gizmos.color = Color.black;

			for(int i=0; i<_UIConnecterRefList.Count; i++)
			{
				 lPoint = Vector3.Lerp(_TargetWidget.transform.position, _UIConnecterRefList[i]._TargetWidget.transform.position, 0.5f);
				
				Gizmos.DrawLine(_TargetWidget.transform.position, lPoint);
			}
		}
	}
	
}
