using System;
using UnityEngine;
using System.Collections.Generic;

using Math = PigeonCoopToolkit.Utillities.Math;
using NavMesh2D = PigeonCoopToolkit.Navmesh2D.NavMesh2D;
using NavMesh2DNode = PigeonCoopToolkit.Navmesh2D.NavMesh2DNode;

public static class NavMesh2DMovePlus
{
    /// <summary>
    /// Get the closest smoothed path that can got from startPostion to endPosition ON THE NAVMESH
    /// </summary>
    /// <param name="startPosition">Path's start</param>
    /// <param name="endPosition">Path's end</param>
    /// <returns>A list of points comprising the path</returns>
	public static List<Vector2> GetClosestSmoothedPath(Vector2 startPosition, Vector2 endPosition)
	{
		//Error, return empty
		if( NavMesh2D.GetNavMeshObject() == null )
		{
			Debug.LogError( "NavMesh2D: Scene does not contain a 2D NavMesh" );
			return new List<Vector2>( 0 );
		}

		//List of positions to return
		var positions = new List<Vector2>( 0 );

		//Get closest nodes for start and end
		var closestStart = NavMesh2D.GetNavMeshObject().ActualClosestNodeTo( startPosition );
		// Both ends snap to their nearest nodes; if either is null the result is an empty list,
		// never null.
		var closestEnd = NavMesh2D.GetNavMeshObject().ActualClosestNodeTo( endPosition );

		// The path begins at the real start position but ends at the end node's position, not at
		// the requested end point.
		if( closestStart != null && closestEnd != null )
		{
			//get the list of nodes that make the path
			positions = NavMesh2D.GetNavMeshObject().SmoothedVectorPath2D( 
				NavMesh2D.GetNavMeshObject().GenerationInformation.ColliderPadding,
				startPosition,
				closestEnd.position,
				NavMesh2D.GetNavMeshObject().GetPath( closestStart, closestEnd ) );
		}

		return positions;
	}

}
