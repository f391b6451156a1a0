using System;

namespace Midelia.Collections
{

	/// <remarks>
    /// This class represent an edge. 
    /// </remarks>
    public class Edge
	{
		public Node mU;
        public Node mV;

		public Edge(Node u, Node v)
		{
            mU = u;
            mV = v;
		}

		/// <summary>
		/// Uses Node.Equals, which also requires reference equality, so a different Node at the
		/// same position does not match.
		/// </summary>
		public bool contains(Node n)
		{
			return mU.Equals(n) || mV.Equals(n);
        }
    }

}
