/*
 * Spreads the active transforms from _TraChildOrderList evenly, in list order, along a line of
 * length _TotalWidth centred on this transform. Placement starts at the end opposite the chosen
 * direction. Each update rebuilds the active list first, then computes the two endpoints, then
 * steps from one to the other. Inactive children are skipped and keep their positions.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILineUpEvenRoot : EarlyManagedExecInEdit
{
	public enum DirectionMode
	{
		up,
		down,
		left,
		right,
	}

	public DirectionMode _DirectionMode;
	
	public float _TotalWidth;
	public float _Interval;

	private Vector3 _StartPos;
	private Vector3 _EndPos;

	public List<Transform> _TraChildOrderList = new List<Transform>();

	public List<Transform> _TraActiveChildList = new List<Transform>();
	
	/// <summary>
	/// As a side effect, this rebuilds _TraActiveChildList, which the placement loop indexes. It
	/// must therefore run before that loop.
	/// </summary>
	int GetActiveCount()
	{
		_TraActiveChildList.Clear();
		int lResult = 0;
		for(int i=0; i<_TraChildOrderList.Count; i++)
		{
			Transform lTra = _TraChildOrderList[i];
			if(lTra.gameObject.activeSelf)
			{
				_TraActiveChildList.Add(lTra);
				lResult++;
			}
		}
		return lResult;
	}

	protected override void UpdateBoth()
	{
		base.UpdateBoth();

		int count = GetActiveCount();

		switch (_DirectionMode)
		{
			case DirectionMode.up:
				_StartPos = transform.position - Vector3.up * _TotalWidth / 2f;
				_EndPos = transform.position + Vector3.up * _TotalWidth / 2f;
				break;
			case DirectionMode.down:
				_StartPos = transform.position + Vector3.up * _TotalWidth / 2f;
				_EndPos = transform.position - Vector3.up * _TotalWidth / 2f;
				break;
			case DirectionMode.left:
				_StartPos = transform.position + Vector3.right * _TotalWidth / 2f;
				_EndPos = transform.position - Vector3.right * _TotalWidth / 2f;
				break;
			case DirectionMode.right:
				_StartPos = transform.position - Vector3.right * _TotalWidth / 2f;
				_EndPos = transform.position + Vector3.right * _TotalWidth / 2f;
				break;
		}

		// Dividing by count - 1 puts the first and last children exactly on the endpoints. For
		// example, with _TotalWidth 4 and three active children, the interval is 2, giving offsets
		// of -2, 0 and +2.
		_Interval = Vector3.Distance(_StartPos, _EndPos) / (count - 1);

		Vector3 lPos = _StartPos;

		for(int i=0; i<count; i++)
		{
			_TraActiveChildList[i].position = lPos;

			switch (_DirectionMode)
			{
				case DirectionMode.up:
					lPos += Vector3.up * _Interval;
					break;
				case DirectionMode.down:
					lPos -= Vector3.up * _Interval;
					break;
				case DirectionMode.left:
					lPos += Vector3.left * _Interval;
					break;
				case DirectionMode.right:
					lPos += Vector3.right * _Interval;
					break;
			}
		}
	}

	/// <summary>
	/// Draws the line between the endpoints stored by the last update.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(transform.position, Vector3.one * 0.1f);

		Gizmos.color = Color.white;
		Gizmos.DrawLine(_StartPos, _EndPos);
	}
}
