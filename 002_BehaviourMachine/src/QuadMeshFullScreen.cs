/*
 * Keeps a quad mesh covering the main camera's view. Each frame it follows the camera in x and y
 * while keeping its own z. When the orthographic size changes, it rebuilds the four vertices from
 * the camera's world corners.
 */
using UnityEngine;

[RequireComponent( typeof( MeshRenderer ) )]
public class QuadMeshFullScreen : LordaVik {
	public MeshFilter	_MeshFilter;

	Camera  _Camera;
	float   _prevCameraSize;

	void Start()
	{
		if( _MeshFilter == null )
			_MeshFilter = gameObject.GetComponent<MeshFilter>();

		_Camera = Camera.main;
	}

	void Update()
	{
		Vector3 vecCamPos   = _Camera.transform.position;

		transform.position  = new Vector3( vecCamPos.x, vecCamPos.y, transform.position.z );

		// _prevCameraSize starts at 0, so the first frame rebuilds the mesh unless the camera size
		// is 0.
		if( _MeshFilter != null && _prevCameraSize != _Camera.orthographicSize )
		{
			Vector3[] vecCorners    = NGUITools.GetWorldCorners( _Camera );
			_MeshFilter.mesh.vertices = new Vector3[]
			{
				OptimizePt( vecCorners[ 0 ] )
			,	OptimizePt( vecCorners[ 2 ] )
			,	OptimizePt( vecCorners[ 3 ] )
			,	OptimizePt( vecCorners[ 1 ] )
			};

			_MeshFilter.mesh.Optimize();
			_prevCameraSize = _Camera.orthographicSize;
		}
	}

	private Vector3 OptimizePt( Vector3 pt )
	{
		// Dropping z to 0 before converting to local space keeps the vertices on the camera edges
		// whatever this object's transform.
		return transform.InverseTransformPoint( new Vector3( pt.x, pt.y, 0f ) );
	}
}
