// Stand-in for Pigeon Coop Toolkit's Navmesh2D (outside code): shortest paths over a node graph held by a navmesh component, a straight path where no mesh is loaded; only the members the project calls.
using System.Collections.Generic;
using UnityEngine;

namespace PigeonCoopToolkit.Navmesh2D
{
    /// <summary>A walkable point of the mesh and the nodes reachable from it in a straight line.</summary>
    public class NavMesh2DNode
    {
        public Vector2 position;
        public List<NavMesh2DNode> neighbours = new List<NavMesh2DNode>();
    }

    /// <summary>The settings the mesh was generated with.</summary>
    public class NavMesh2DGenerationInformation
    {
        public float ColliderPadding;
    }

    /// <summary>The navmesh of the scene: its nodes and the path queries over them.</summary>
    public class NavMesh2DBehaviour : MonoBehaviour
    {
        public NavMesh2DGenerationInformation GenerationInformation = new NavMesh2DGenerationInformation();
        public List<NavMesh2DNode> nodes = new List<NavMesh2DNode>();

        /// <summary>The node nearest to the point, or null when the mesh has none.</summary>
        public NavMesh2DNode ActualClosestNodeTo(Vector2 point)
        {
            NavMesh2DNode closest = null;
            float best = float.MaxValue;
            foreach (NavMesh2DNode node in nodes)
            {
                float distance = Vector2.Distance(node.position, point);
                if (distance < best)
                {
                    best = distance;
                    closest = node;
                }
            }
            return closest;
        }

        /// <summary>The shortest chain of nodes from start to goal (both included); empty when the goal cannot be reached.</summary>
        public List<NavMesh2DNode> GetPath(NavMesh2DNode start, NavMesh2DNode goal)
        {
            var cost = new Dictionary<NavMesh2DNode, float> { [start] = 0f };
            var previous = new Dictionary<NavMesh2DNode, NavMesh2DNode>();
            var open = new List<NavMesh2DNode> { start };
            var done = new HashSet<NavMesh2DNode>();
            while (open.Count > 0)
            {
                NavMesh2DNode current = open[0];
                foreach (NavMesh2DNode node in open)
                    if (cost[node] < cost[current])
                        current = node;
                if (current == goal)
                {
                    var path = new List<NavMesh2DNode>();
                    for (NavMesh2DNode node = goal; node != null; node = previous.TryGetValue(node, out NavMesh2DNode before) ? before : null)
                        path.Insert(0, node);
                    return path;
                }
                open.Remove(current);
                done.Add(current);
                foreach (NavMesh2DNode next in current.neighbours)
                {
                    if (done.Contains(next))
                        continue;
                    float through = cost[current] + Vector2.Distance(current.position, next.position);
                    if (!cost.TryGetValue(next, out float known) || through < known)
                    {
                        cost[next] = through;
                        previous[next] = current;
                        if (!open.Contains(next))
                            open.Add(next);
                    }
                }
            }
            return new List<NavMesh2DNode>();
        }

        /// <summary>
        /// The points to walk: start, the path's nodes, end; empty when the path is. There are no colliders to
        /// cut corners against, so no node is dropped and the padding is not used.
        /// </summary>
        public List<Vector2> SmoothedVectorPath2D(float padding, Vector2 start, Vector2 end, List<NavMesh2DNode> path)
        {
            var points = new List<Vector2>();
            if (path == null || path.Count == 0)
                return points;
            points.Add(start);
            foreach (NavMesh2DNode node in path)
                points.Add(node.position);
            points.Add(end);
            return points;
        }
    }

    public static class NavMesh2D
    {
        /// <summary>The scene's navmesh, or null when none is loaded.</summary>
        public static NavMesh2DBehaviour GetNavMeshObject() => Object.FindObjectOfType<NavMesh2DBehaviour>();

        /// <summary>A path from start to end over the navmesh; where no mesh is loaded, the straight line start → end.</summary>
        public static List<Vector2> GetSmoothedPath(Vector2 start, Vector2 end)
        {
            NavMesh2DBehaviour mesh = GetNavMeshObject();
            if (mesh == null || mesh.nodes.Count == 0)
                return new List<Vector2> { start, end };
            NavMesh2DNode from = mesh.ActualClosestNodeTo(start);
            NavMesh2DNode to = mesh.ActualClosestNodeTo(end);
            return mesh.SmoothedVectorPath2D(mesh.GenerationInformation.ColliderPadding, start, end, mesh.GetPath(from, to));
        }
    }
}

namespace PigeonCoopToolkit.Utillities
{
    /// <summary>The toolkit's maths helpers; the project imports the class under an alias but calls none of them.</summary>
    public static class Math
    {
    }
}
