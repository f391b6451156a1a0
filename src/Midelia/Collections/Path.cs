using System;
using System.Collections;


namespace Midelia.Collections
{
	/// <summary>
	/// Chain of board nodes joined by undirected edges; the vertex and edge lists are kept
	/// separately.
	/// </summary>
	public class Path
	{
		private ArrayList mVertices = new ArrayList();

		private ArrayList mEdges = new ArrayList();
		
		public Path()
		{
		}

        /// <summary>
        /// build the edge to path
        /// 
        /// </summary>
        /// <param name="u">the previous node</param>
        /// <param name="v">the current node</param>
		public void edgeTo(Node u, Node v)
		{
			if (!contains(u))
			{
                mVertices.Add(u);
			}
			if (!contains(v))
			{
                mVertices.Add(v);
			}
			
			// An edge is added even if an identical one already exists.
			mEdges.Add(new Edge(u, v));
		}

        /// <summary>
        /// Walks from newNode along edges, never stepping back, until it reaches n, then reattaches
        /// the last edge into n to newNode instead. Assumes such a path exists; otherwise indexing
        /// [0] throws.
        /// </summary>
        public void changeClosestEdgeOfVertexTo(Node n,Node newNode)
        {
            Node lastn = null;
            Edge edge = null;
            Node ncur = newNode;
            do
            {
                edge = getEdgeOfExcept(ncur, lastn)[0];
                lastn = ncur;

                ncur = edge.mU.Equals(ncur) ? edge.mV : edge.mU;

            } while (!ncur.Equals(n));

            if (edge.mU.Equals(n))
            {
                edge.mV = newNode;
            }
            else
            {
                edge.mU = newNode;
            }
        }

        public int size()
        {
            return mVertices.Count;
        }

		public bool contains(Node n)
		{
            foreach (Node node in mVertices)
			{
                if (node.Equals(n))
				{
					return true;
				}
			}
			return false;
		}

        /// <summary>
        /// Gets the edges connected to the node.
        /// </summary>
        /// <param name="n">N.</param>
        public Edge[] getEdgeOf(Node n)
        {
            return getEdgeOfExcept(n, null);
        }

        /// <summary>
        /// Gets the edges connected to the node, skipping those touching the excepted node.
        /// </summary>
        /// <param name="n">N.</param>
        public Edge[] getEdgeOfExcept(Node n,Node except)
        {
            Edge e;
			ArrayList arr = new ArrayList();

            for (int i = 0, iLen = mEdges.Count; i < iLen; i++)
			{
                e = (Edge)mEdges[i];

                // Equals is called on the edge ends, so a null except never matches and the edge
                // is kept.
                if (!e.mU.Equals(except) && !e.mV.Equals(except) && e.contains(n))
				{
					arr.Add(e);
				}

			}
			return (arr.ToArray(typeof(Edge))) as Edge[];
        }

        /// <summary>
        /// find the end of the node, scanning it's adjacent edges.
        /// only works when there is only less than two edge
        /// <param name="n">the node to begin find the end.</param>
        /// <param name="fromn">from n.</param>
        /// </summary>
        public Node findEnd(Node n, Node fromn)
		{

            Edge[] adjacentEdges = getEdgeOfExcept(n, fromn);

            if (adjacentEdges.Length == 0)
			{
				return n;
			}
			else
			{
				Edge e = adjacentEdges[0];
                return findEnd(e.mU.Equals(n)?e.mV:e.mU, n);
			}
		}

        /// <summary>
        /// Gets the head node of this path,
        /// the first vertex that has only one edge.
        /// </summary>
        /// <returns>The head node.</returns>
		public Node headNode()
		{
            // Returns the first single-edge vertex in insertion order, which can be either end of
            // the chain, or null for an empty path or a loop.
            foreach (Node n in mVertices)
			{
                if (getEdgeOf(n).Length == 1)
				{
                    return n;
                }
			}
            return null;
		}

		public Node[] toArray()
		{
			Node start = headNode();

			Node n = null;
			
            ArrayList mainPath = new ArrayList();


            mainPath.Add(start);
            Edge[] edges;

            do
            {
                // n is the node just left, so the walk never goes back the way it came.
                edges = getEdgeOfExcept(start, n);
                if (edges.Length > 0)
                {
                    n = start;
                    Edge e = edges[0];

                    start = e.mU.Equals(start) ? e.mV : e.mU;

                    mainPath.Add(start);
                }
            } while (edges.Length > 0);


            return mainPath.ToArray(typeof(Node)) as Node[];
			
		}

		/// <summary>
		/// Neighbours of n on the board that are not yet vertices of this path.
		/// </summary>
		public Node[] getUnvisitedNeighbors(Node n)
		{
            Node[] arr = n.getAllLinkedNodes();


            ArrayList q = new ArrayList();

			foreach(Node a in arr)
			{
				if (!contains(a))
				{
					q.Add(a);
				}
			}
            
			return (q.ToArray(typeof(Node))) as Node[];
		}
	}
}
