/*
 * Axis-aligned box collider that is tested in code rather than by physics. Before box or point
 * tests, positions fold depth into height (y minus z). The box can also be drawn with GL lines at
 * runtime or as an editor gizmo. During a battle scene an inactive object never reports a hit.
 */
using UnityEngine;

public class HitCollider : LordaVik
{
	public Vector3 _V3Size = Vector3.one;

	public HitComponent _AtkComp;
	public int _AttackNum;

	public bool _isGuardAction;
	public bool _isWaitingAtk = true;

	public bool _isWaitHitBox;


	public Bounds bounds
	{
		get
		{
			Vector3 v3Pos = transform.position;
			// Folds depth into height: a position of (2, 5, 3) gives a box center of (2, 2, 3).
			v3Pos.y -= v3Pos.z;

			// Each size component is made positive because negative scale flips the sign of the
			// transformed vector.
			Vector3 v3TransSize = transform.TransformVector(_V3Size);
			if(v3TransSize.x < 0)
			{
				v3TransSize.x *= -1;
			}

			if(v3TransSize.y < 0)
			{
				v3TransSize.y *= -1;
			}

			if(v3TransSize.z < 0)
			{
				v3TransSize.z *= -1;
			}

			return new Bounds(v3Pos, v3TransSize);
		}
	}


	public bool HitCheck(HitCollider aColl)
	{
		// Outside a battle scene, an inactive collider is still tested.
		if(!gameObject.activeInHierarchy)
		{
			if(SceneManager._isBattleScene)
			{
				return false;
			}
		}

		return bounds.Intersects(aColl.bounds);

	}

	public bool HitCheck(Vector3 aPos)
	{
		if(!gameObject.activeInHierarchy)
		{
			if(SceneManager._isBattleScene)
			{
				return false;
			}
		}

		// The point gets the same y minus z fold as the box center, so both are compared in the
		// same space.
		aPos.y -= aPos.z;
		return bounds.Contains(aPos);
	}

	static Material lineMaterial;

	public void DrawBox(Color lineColor)
	{
		// A single hidden material is built on first use and shared by all instances.
		if(!lineMaterial)
		{
			lineMaterial = new Material(Shader.Find("Hidden/HitCollider/InGameGizmo"));
			lineMaterial.hideFlags = HideFlags.HideAndDontSave;
		}

		lineMaterial.SetPass(0);

		// Halved because the vertices below span -1 to 1.
		Vector3 v3Size = transform.TransformVector(_V3Size) * 0.5f;
		Vector3 v3LocalPos = transform.position;

		if(v3Size.x < 0)
		{
			v3Size.x *= -1;
		}

		if(v3Size.y < 0)
		{
			v3Size.y *= -1;
		}

		if(v3Size.z < 0)
		{
			v3Size.z *= -1;
		}

		Matrix4x4 mat4x4 = Matrix4x4.identity;

		mat4x4.SetColumn(0
		  , new Vector4(v3Size.x, 0, 0, 0));
		mat4x4.SetColumn(1
		  , new Vector4(0, v3Size.y, 0, 0));
		// Local z also feeds into y, so a vertex at z = 1 with a half depth of 0.5 moves up 0.5 as
		// well as back 0.5.
		mat4x4.SetColumn(2
		  , new Vector4(0, v3Size.z, v3Size.z, 0));

		mat4x4.SetColumn(3
		  , new Vector4(v3LocalPos.x, v3LocalPos.y, v3LocalPos.z, 1));
		



		GL.PushMatrix();

		GL.MultMatrix(mat4x4);


		
		GL.Begin(GL.LINES);
		GL.Color(lineColor);

			// Each pair of Vertex3 calls draws one segment between two corners of the [-1, 1]
			// cube.
			GL.Vertex3(-1f, 1f, 1f);
			GL.Vertex3(1f, 1f, 1f); //1
			
			GL.Vertex3(1f, -1f, 1f);
			GL.Vertex3(1f, 1f, 1f); //2
			
			GL.Vertex3(1f, 1f, -1f);
			GL.Vertex3(1f, 1f, 1f); //3
			
			GL.Vertex3(-1f, 1f, 1f);
			GL.Vertex3(-1f, -1f, 1f); //4
			
			GL.Vertex3(1f, -1f, 1f);
			GL.Vertex3(-1f, -1f, 1f); //5
			
			GL.Vertex3(1f, -1f, -1f);
			GL.Vertex3(-1f, -1f, -1f); //6
			
			GL.Vertex3(-1f, 1f, -1f);
			GL.Vertex3(-1f, -1f, -1f); //7
			
			GL.Vertex3(-1f, -1f, 1f);
			GL.Vertex3(-1f, -1f, -1f); //8
			GL.Vertex3(-1f, 1f, -1f);
			GL.Vertex3(1f, 1f, -1f);
			GL.Vertex3(1f, -1f, -1f);
			GL.Vertex3(1f, 1f, -1f);

		GL.End();



		GL.PopMatrix();
	}

	public void DrawGizmo()
	{
		Matrix4x4 mat4x4 = Matrix4x4.identity;

		mat4x4.SetColumn(2
		  , new Vector4(0, 1, 1, 0));

		mat4x4.SetColumn(3
		  , transform.position);



		Gizmos.matrix = mat4x4;

		Gizmos.DrawWireCube(Vector3.zero, transform.TransformVector(_V3Size));
	}

	void OnDrawGizmos()
	{
		// Draws only for colliders that are not under a CollGroup.
		if(!GetComponentInParent<CollGroup>())
		{
			Gizmos.color = Color.red + Color.yellow / 2;
			DrawGizmo();
		}
	}
}
