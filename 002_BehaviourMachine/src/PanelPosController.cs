using UnityEngine;

/// <summary>
/// 格子状に配置された中の子供を指定位置に配置するクラス
/// </summary>
public class PanelPosController : ExecInEditNoLateUpdate 
{
	public float	_InterX;
	public float	_InterY;
	public int		_CntX;
	public int		_CntY;

	/// <summary>
	/// Child positions are reset once; UpdateEdit sets the actual layout.
	/// </summary>
	protected override void AwakeRun()
	{
		foreach (Transform child in transform)
		{
			child.position = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Lays children out row by row, _CntX per row. For example, with _CntX 3 the fifth child (childIndex 4)
	/// goes to column 1, row 1. _CntX of 0 throws a divide-by-zero error. _CntY is not used.
	/// </summary>
	protected override void UpdateEdit()
	{
		int childIndex = 0;
		foreach (Transform child in transform)
		{
			if (child != transform)
			{
				child.localPosition = Vector3.zero
					+ Vector3.right * _InterX * (childIndex % _CntX)
					+ Vector3.up * _InterY * (childIndex / _CntX);
				childIndex++;
			}
		}
	}

	// EDITOR
	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;

		foreach( Transform child in transform )
		{
			if( child != transform )
			{
				// Boxes are drawn at 95% of a cell, scaled by lossyScale, so neighbouring cells
				// show a gap.
				Gizmos.DrawWireCube( child.position, new Vector3( 1 * _InterX * transform.lossyScale.x * 0.95f, 1 * _InterY * transform.lossyScale.y * 0.95f, 1 ) );
			}
		}
	}
}
