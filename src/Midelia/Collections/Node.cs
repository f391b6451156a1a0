/*
 * Represents one board cell that carries an integer and a grid position, with links to
 * neighbouring cells keyed by direction. Every typed setter and getter goes through one
 * dictionary, so only directions that were set exist. getAllLinkedNodes and isLinked walk that
 * dictionary to list or test neighbours.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Midelia.Collections
{
    /// <remarks>
    /// This class represent a node, the smallest unit of a board. 
    /// </remarks>
    public class Node
    {
        private enum Direction
        {
            UP,DOWN,LEFT,RIGHT,UP_LEFT,UP_RIGHT,DOWN_LEFT,DOWN_RIGHT
        }

        private int mNumber;
        private Vector2 mPosition;

        /// <summary>
        /// Only directions that were set have a key here; an unset direction is absent, not null.
        /// </summary>
        private Dictionary<Direction, Node> mLinks = new Dictionary<Direction, Node>(); 

        public Node(int number)
        {
            mNumber = number;

        }

        private void setLink(Direction dir,Node link)
        {
            
            mLinks[dir] = link;

        }

        private Node getLink(Direction dir)
        {
            // The dictionary indexer throws KeyNotFoundException for a missing key. Callers may
            // therefore ask only for directions that were set, which on a board edge excludes the
            // outward ones.
            return mLinks[dir];
        }

        public int getNumber()
        {
            return mNumber;
        }

        public void setPosition(Vector2 v)
        {
            mPosition = v;
        }

        public Vector2 getPosition()
        {
            return mPosition;
        }

        public void setNodeU(Node n)
        {
            this.setLink(Direction.UP, n);
        }

        public Node getNodeU(Node n)
        {
            return this.getLink(Direction.UP);
        }
        
        public void setNodeD(Node n)
        {
            this.setLink(Direction.DOWN, n);
        }

        public Node getNodeD(Node n)
        {
            return this.getLink(Direction.DOWN);
        }

        public void setNodeL(Node n)
        {
            this.setLink(Direction.LEFT, n);
        }

        public Node getNodeL(Node n)
        {
            return this.getLink(Direction.LEFT);
        }

        public void setNodeR(Node n)
        {
            this.setLink(Direction.RIGHT, n);
        }

        public Node getNodeR(Node n)
        {
            return this.getLink(Direction.RIGHT);
        }

        public void setNodeUL(Node n)
        {
            this.setLink(Direction.UP_LEFT, n);
        }

        public Node getNodeUL(Node n)
        {
            return this.getLink(Direction.UP_LEFT);
        }

        public void setNodeUR(Node n)
        {
            this.setLink(Direction.UP_RIGHT, n);
        }

        public Node getNodeUR(Node n)
        {
            return this.getLink(Direction.UP_RIGHT);
        }
        public void setNodeDL(Node n)
        {
            this.setLink(Direction.DOWN_LEFT, n);
        }

        public Node getNodeDL(Node n)
        {
            return this.getLink(Direction.DOWN_LEFT);
        }
        

        public void setNodeDR(Node n)
        {
            this.setLink(Direction.DOWN_RIGHT, n);
        }

        public Node getNodeDR(Node n)
        {
            return this.getLink(Direction.DOWN_RIGHT);
        }

        public Node[] getAllLinkedNodes()
        {
            ArrayList l = new ArrayList();

            // Null links are skipped, so the result holds only real neighbours, for example three
            // for a corner cell of a board from GameStage.
            foreach (Node n in this.mLinks.Values)
            {
                if (n != null)
                {
                    l.Add(n);
                }
            }
            return (l.ToArray(typeof(Node))) as Node[];
        }


        public bool Equals(Node node)
        {
            // base.Equals is the object's reference equality, so the position check adds to an
            // identity test. A null argument fails the first test and short-circuits before node
            // is dereferenced.
            return base.Equals(node) && mPosition.x == node.mPosition.x && mPosition.y == node.mPosition.y;
        }
        public bool isLinked(Node node)
        {
            foreach (Node n in this.mLinks.Values)
            {

                // Equality is by identity plus position, so a node from another board with the
                // same coordinates does not count as linked.
                if (n != null && n.Equals(node))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
