/*
 * Places a child transform on one triangle of the mesh in the sibling MeshFilter and orients it
 * along that triangle. UpdateRun creates the child "attached" when none is assigned. LateUpdate
 * reads the mesh, clamps the triangle index, converts the three corners to world space and moves
 * the child to the average of the selected corners. The component then turns itself off unless
 * _AlwaysUpdate is set, so each UpdateAttachedPos call buys exactly one recompute.
 */
using UnityEngine;

[RequireComponent( typeof(MeshFilter), typeof(SkeletonRenderer) )]
public class AttachToTriangle : LateManagedExecInEdit
{
  private MeshFilter         _MeshFilter;
  private SkeletonRenderer   _SkeletonRenderer;

  public  int                _TriangleId;
  public  Transform          _TraAttached;
  public  bool               _AttachPosSelect0;
  public  bool               _AttachPosSelect1;
  public  bool               _AttachPosSelect2;
  private int                _AttachPosCnt;
  public  bool               _AlwaysUpdate;
  public  bool               _Update;
  private Vector3            _Vtx0;
  private Vector3            _Vtx1;
  private Vector3            _Vtx2;
  private Vector3[]          _VtxArr;
  private Vector3            _V3AttachPos;
  private Mesh               _Mesh;
  private Transform          _TraMeshFilter;

  /// <summary>
  /// Sets the one-shot flag and re-enables the component so the next LateUpdate recomputes the
  /// position once.
  /// </summary>
  public void UpdateAttachedPos()
  {
    enabled = true;
    _Update = true;
  }

  protected override void AwakeRun()
  {
    _MeshFilter = GetComponent<MeshFilter>();
    _SkeletonRenderer = GetComponent<SkeletonRenderer>();
    _Mesh = null;
  }

  protected override void UpdateRun()
  {
    if ( _TraAttached == null )
    {
      GameObject  ins = new GameObject("attached");
      ins.transform.parent        = this.transform;
      ins.transform.localPosition = Vector3.zero;
      ins.transform.localEulerAngles = Vector3.zero;
      ins.transform.localScale    = Vector3.one;
      _TraAttached = ins.transform;
    }
  }

  void LateUpdate()
  {
    if ( _AlwaysUpdate || _Update )
    {
      if ( _MeshFilter != null && _MeshFilter.sharedMesh != null )
      {
        if ( _SkeletonRenderer == null )
        {
          _SkeletonRenderer = _MeshFilter.GetComponent<SkeletonRenderer>();
        }

        _Mesh = _MeshFilter.sharedMesh;

        _TraMeshFilter = _MeshFilter.transform;
  
        // Clamps into the valid range: 12 indices give 4 triangles, so any id above 3 becomes 3
        // and a negative id becomes 0.
        if ( _TriangleId > _Mesh.triangles.Length / 3 - 1 )
        {
          _TriangleId = _Mesh.triangles.Length / 3 - 1;
        }

        if ( _TriangleId < 0 )
        {
          _TriangleId = 0;
        }

        _VtxArr = _Mesh.vertices;

        if ( _VtxArr == null || _VtxArr.Length == 0 )
        {
          return;
        }

        int[]   triArr = _Mesh.triangles;

        _Vtx0 = _VtxArr[ triArr[ 0 + _TriangleId * 3 ] ];
        _Vtx1 = _VtxArr[ triArr[ 1 + _TriangleId * 3 ] ];
        _Vtx2 = _VtxArr[ triArr[ 2 + _TriangleId * 3 ] ];

        // Mesh vertices are in the MeshFilter's local space, so they are converted before
        // averaging.
        _Vtx0 = _TraMeshFilter.TransformPoint(_Vtx0);
        _Vtx1 = _TraMeshFilter.TransformPoint(_Vtx1);
        _Vtx2 = _TraMeshFilter.TransformPoint(_Vtx2);
        
        _V3AttachPos = Vector3.zero;
        _AttachPosCnt = 0;

        if ( _AttachPosSelect0 )
        {
          _V3AttachPos += _Vtx0;
          _AttachPosCnt++;
        }
        
        if ( _AttachPosSelect1 )
        {
          _V3AttachPos += _Vtx1;
          _AttachPosCnt++;
        }

        if ( _AttachPosSelect2 )
        {
          _V3AttachPos += _Vtx2;
          _AttachPosCnt++;
        }

        // With no corner selected the centroid is used. Selecting corners 0 and 2 gives (v0 + v2)
        // / 2 instead.
        if ( _AttachPosCnt == 0 )
        {
          _TraAttached.position = (_Vtx0 + _Vtx1 + _Vtx2) / 3.0f;
        }
        else
        {
          _TraAttached.position = _V3AttachPos / _AttachPosCnt;
        }

        // Keeps the current forward direction and rolls the child so its up axis lies as close as
        // possible to the edge from corner 1 to corner 0.
        _TraAttached.LookAt( _TraAttached.position + _TraAttached.forward, _Vtx0 - _Vtx1 );
      }

      // Cleared even when no mesh was available, so a pending request is dropped rather than
      // retried.
      _Update = false;

      if ( ! _AlwaysUpdate )
      {
        enabled = false;
      }
    }
  }
}
