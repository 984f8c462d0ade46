// Stand-in for A* Pathfinding Project (not rebuilt): a grid graph that is sized and scanned; nothing asks it for a path.
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    public Pathfinding.NavGraph[] graphs = { new Pathfinding.GridGraph() };
    public void Scan() { foreach (var g in graphs) g.Scan(); }
}

namespace Pathfinding
{
    public abstract class NavGraph
    {
        internal abstract void Scan();
    }

    public class GridGraph : NavGraph
    {
        public int width, depth;
        public float nodeSize;
        public Vector3 center;
        public Vector3[] nodes = new Vector3[0];

        public void SetDimensions(int width, int depth, float nodeSize) { this.width = width; this.depth = depth; this.nodeSize = nodeSize; }

        /// <summary>
        /// Only lays out node centres; A* also tests each node for walkability.
        /// </summary>
        internal override void Scan()
        {
            nodes = new Vector3[width * depth];
            for (int z = 0; z < depth; z++)
                for (int x = 0; x < width; x++)
                    nodes[z * width + x] = center + new Vector3((x + 0.5f - width / 2f) * nodeSize, (z + 0.5f - depth / 2f) * nodeSize, 0);
        }
    }
}

namespace Pathfinding.Util { }
