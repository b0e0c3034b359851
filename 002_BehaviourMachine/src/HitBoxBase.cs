/*
 * Axis-aligned rectangle hit area centred at the transform position plus the _Rect offset, with
 * point tests and an optional debug outline.
 */
using UnityEngine;

public class HitBoxBase : MonoBehaviour {
	public Rect _Rect;

	public float left{
		// The edges are the position ± half the size plus the offset. For example, position (10,5)
		// and _Rect x=1, y=0, width 4, height 2 give left 9, right 13, bottom 4, top 6.
		get{ return transform.position.x - _Rect.width/2 + _Rect.x; }
	}
	public float right{
		get{ return transform.position.x + _Rect.width/2 + _Rect.x; }
	}
	public float top{
		get{ return transform.position.y + _Rect.height/2 + _Rect.y; }
	}
	public float bottom{
		get{ return transform.position.y - _Rect.height/2 + _Rect.y; }
	}
	
	public bool _Deb;

	/// <summary>
	/// The comparisons are strict, so a point exactly on an edge is not a hit.
	/// </summary>
	public bool HitCheck(Vector3 aPos){
		if( left < aPos.x && aPos.x < right && bottom < aPos.y && aPos.y < top ){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Every value is floored before the comparison, and the edges count as inside. With left 9.5,
	/// a point at x 9.2 passes, because both floor to 9.
	/// </summary>
	public bool AreaCheck(Vector3 aPos){
		if(System.Math.Floor( left ) <= System.Math.Floor( aPos.x ) &&
		   System.Math.Floor( aPos.x ) <= System.Math.Floor( right ) &&
		   System.Math.Floor( bottom ) <= System.Math.Floor( aPos.y ) &&
		   System.Math.Floor( aPos.y ) <= System.Math.Floor( top )
		   ){
			return true;
		}
		return false;
	}
	
	protected virtual void OnDrawGizmos(){
		if( !_Deb ){
			return;
		}
		// The next four blocks each draw one edge of the rectangle: left, bottom, right, then top.
		Vector3 p1 = transform.position + Vector3.right * -_Rect.width/2 + Vector3.up * _Rect.height/2;
		Vector3 p2 = transform.position + Vector3.right * -_Rect.width/2 + Vector3.up * -_Rect.height/2;
		p1 += Vector3.right * _Rect.x + Vector3.up * _Rect.y;
		p2 += Vector3.right * _Rect.x + Vector3.up * _Rect.y;
		Gizmos.DrawLine(p1,p2);
		p1 = transform.position + Vector3.right * -_Rect.width/2 + Vector3.up * -_Rect.height/2;
		p2 = transform.position + Vector3.right * _Rect.width/2 + Vector3.up * -_Rect.height/2;
		p1 += Vector3.right * _Rect.x + Vector3.up * _Rect.y;
		p2 += Vector3.right * _Rect.x + Vector3.up * _Rect.y;
		Gizmos.DrawLine(p1,p2);
		p1 = transform.position + Vector3.right * _Rect.width/2 + Vector3.up * -_Rect.height/2;
		p2 = transform.position + Vector3.right * _Rect.width/2 + Vector3.up * _Rect.height/2;
		p1 += Vector3.right * _Rect.x + Vector3.up * _Rect.y;
		p2 += Vector3.right * _Rect.x + Vector3.up * _Rect.y;
		Gizmos.DrawLine(p1,p2);
		p1 = transform.position + Vector3.right * _Rect.width/2 + Vector3.up * _Rect.height/2;
		p2 = transform.position + Vector3.right * -_Rect.width/2 + Vector3.up * _Rect.height/2;
		p1 += Vector3.right * _Rect.x + Vector3.up * _Rect.y;
		p2 += Vector3.right * _Rect.x + Vector3.up * _Rect.y;
		Gizmos.DrawLine(p1,p2);
		
		// The last two lines draw a cross at the offset centre, spanning 2/5 of the width and 2/5
		// of the height.
		p1 = transform.position + Vector3.right * _Rect.width/5;
		p2 = transform.position + Vector3.right * -_Rect.width/5;
		p1 += Vector3.right * _Rect.x + Vector3.up * _Rect.y;
		p2 += Vector3.right * _Rect.x + Vector3.up * _Rect.y;
		Gizmos.DrawLine(p1,p2);
		p1 = transform.position + Vector3.up * _Rect.height/5;
		p2 = transform.position + Vector3.up * -_Rect.height/5;
		p1 += Vector3.right * _Rect.x + Vector3.up * _Rect.y;
		p2 += Vector3.right * _Rect.x + Vector3.up * _Rect.y;
		Gizmos.DrawLine(p1,p2);
	}
}
