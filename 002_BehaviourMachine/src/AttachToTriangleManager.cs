/*
 * Keeps a per-GameObject record of a mesh's triangle indices and a vertex array. LateUpdate copies
 * each record's vertices from its MeshFilter's shared mesh every frame. It also drops entries
 * whose GameObject has been destroyed. The getters index the dictionary directly, so querying an
 * unregistered object throws KeyNotFoundException.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// _VtxArr starts null and is only filled by the manager's LateUpdate, so GetVertices returns null
/// until one frame has passed.
/// </summary>
public class MeshInfo
{
  public Mesh              _Mesh;
  public Vector3[]         _VtxArr;
  public int[]             _TriArr;
  public SkeletonRenderer  _SkeletonRenderer;
  public MeshFilter        _MeshFilter;
  public int               _Id;

  public MeshInfo( int[] aTriArr, SkeletonRenderer aSkeletonRenderer, MeshFilter aMeshFilter, int aId )
  {
    _VtxArr             = null;
    _TriArr             = aTriArr;
    _SkeletonRenderer   = aSkeletonRenderer;
    _MeshFilter         = aMeshFilter;
    _Id                 = aId;
  }
}

[ExecuteInEditMode]
public class AttachToTriangleManager : SingletonAutoInstance<AttachToTriangleManager>
{
  public  int                            _CurId;

  public  Dictionary<GameObject, MeshInfo>  _MeshInfoDic = new Dictionary<GameObject, MeshInfo>();

  private Mesh                           _Mesh;

  public  int                            _DicCnt;

  protected override void Awake()
  {
    base.Awake();

    _CurId = 0;
  }

  void Start()
  {
    if ( Application.isPlaying )
    {
      // In play mode each run starts with an empty table instead of entries serialized from edit
      // mode.
      _MeshInfoDic = new Dictionary<GameObject, MeshInfo>();
    }
  }

  private List<GameObject>  _RemoveList = new List<GameObject>();

  void LateUpdate()
  {
    _RemoveList.Clear();

    foreach ( KeyValuePair<GameObject, MeshInfo> kv in _MeshInfoDic )
    {
      // Unity's overloaded == reports destroyed objects as null. They are collected first because
      // the dictionary cannot be changed while it is being enumerated.
      if ( kv.Key == null )
      {
        _RemoveList.Add(kv.Key);
        continue;
      }

      if ( kv.Value._MeshFilter != null )
      {
        _Mesh = kv.Value._MeshFilter.sharedMesh;

        if ( _Mesh != null )
        {
          kv.Value._VtxArr = _Mesh.vertices;
        }
      }
    }
    
    for ( int i=0; i<_RemoveList.Count; i++ )
    {
      _MeshInfoDic.Remove(_RemoveList[i]);
    }

    _DicCnt = _MeshInfoDic.Count;
  }

  void OnApplicationQuit()
  {
    _MeshInfoDic = new Dictionary<GameObject, MeshInfo>();
  }

  public Vector3[] GetVertices( GameObject aGameObject )
  {
    return _MeshInfoDic[aGameObject]._VtxArr;
  }

  /// <summary>
  /// Returns the length of the index array, three per triangle, so two triangles give 6.
  /// </summary>
  public int GetTriCount( GameObject aGameObject )
  {
    return _MeshInfoDic[aGameObject]._TriArr.Length;
  }

  public int[] GetTriangles( GameObject aGameObject )
  {
    return _MeshInfoDic[aGameObject]._TriArr;
  }
}
