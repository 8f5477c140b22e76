/*
 * Runs an A* search over the grid nodes held by AstarComponent and reports the result through a
 * callback. Awake stores the start, target and callback; FindPah then computes foundPath and sets
 * IsDone, and NotifyComplete hands foundPath to the callback at most once. The search writes
 * gCost, hCost and parentNode directly onto the grid nodes it visits, and reads those nodes from
 * AstarComponent under a lock on its instance. Moves cover eight directions, and a diagonal step
 * is allowed only when both adjacent orthogonal cells are walkable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace ETModel
{
    public class AstarPathfinder:Entity,IAwake<AstarNode,AstarNode,AstarFindCallback>
    {
        public AstarNode startPosition;
        public AstarNode endPosition;

        /// <summary>
        /// Set only after FindPah has stored foundPath, so a true value means the result field is
        /// filled.
        /// </summary>
        public bool IsDone = false;

        /// <summary>
        /// Returned when the target is missing or unwalkable; the same list instance comes back
        /// each time.
        /// </summary>
        List<AstarNode> nullPath = new List<AstarNode>();
        public List<AstarNode> foundPath;

      

        AstarFindCallback callback;

        /// <summary>
        /// Only stores the inputs; no search runs until FindPah is called.
        /// </summary>
        public void Awake(AstarNode start, AstarNode target, AstarFindCallback callback)
        {
            IsDone = false;
            startPosition = start;
            endPosition = target;
            this.callback = callback;
        }

        public override void Dispose()
        {
            // Keeps a second Dispose from running base.Dispose and the clearing steps again.
            if (this.IsDisposed)
            {
                return;
            }
            base.Dispose();
            startPosition = null;
            endPosition = null;
            callback = null;
        }
        public  void FindPah()
        {
            foundPath = FindPathActual(startPosition, endPosition);
            IsDone = true;
        }

        public void NotifyComplete()
        {
            // Clearing the callback after the call makes any later NotifyComplete calls do
            // nothing.
            if (callback != null)
            {
                callback(foundPath);
                callback = null;
            }

        }


        /// <summary>
        /// 开启寻路 
        /// </summary>
        /// <param name="start"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        List<AstarNode> FindPathActual(AstarNode start, AstarNode target)
        {
            if (target == null)
            {
              return nullPath;
            }

            if (!target.isWalkable)
            {
                return nullPath;
            }

            // Stays empty if the open set runs out before the target is reached, so an unreachable
            // target also yields an empty list.
            List<AstarNode> path = new List<AstarNode>();
            List<AstarNode> openSet = new List<AstarNode>();
            HashSet<AstarNode> closeSet = new HashSet<AstarNode>();

            openSet.Add(start);


            while (openSet.Count > 0)
            {
                // A linear scan picks the open node with the lowest fCost and breaks ties by lower
                // hCost; on a full tie the earliest entry is kept. Equals is reference equality
                // because AstarNode doesn't override it, so nodes must be the instances
                // AstarComponent hands out.
                AstarNode currentNode = openSet[0];
                for (int eIndex = 0; eIndex < openSet.Count; eIndex++)
                {
                    if (openSet[eIndex].fCost < currentNode.fCost ||
                        openSet[eIndex].fCost == currentNode.fCost && openSet[eIndex].hCost < currentNode.hCost)
                    {
                        if (!currentNode.Equals(openSet[eIndex]))
                        {
                            currentNode = openSet[eIndex];
                        }
                    }
                }

                openSet.Remove(currentNode);
                closeSet.Add(currentNode);



                // If start is the target itself, RetracePath gets the same node twice and returns
                // an empty list.
                if (currentNode.Equals(target))
                {
                    path = RetracePath(start, currentNode);
                    break;
                }
                foreach (var child in GetNeighbours(currentNode, true))
                {


                    // Closed nodes are skipped; this also filters out currentNode when
                    // GetNeighbours returns it, since it was closed just above.
                    if (closeSet.Contains(child))
                    {
                        continue;
                    }
                    // GetDistance charges 10 per straight step and 14 per diagonal, so one
                    // diagonal move adds 14 to the parent's gCost.
                    float costTemp =  currentNode.gCost + GetDistance(currentNode, child);
                    // A node not yet in the open set always takes the new cost and parent; an open
                    // node takes them only when this route is cheaper.
                    if (costTemp < child.gCost || !openSet.Contains(child))
                    {
                        child.gCost = costTemp;
                        child.hCost = GetDistance(child, target);
                        child.parentNode = currentNode;
                        if (!openSet.Contains(child))
                        {
                            openSet.Add(child);
                        }
                    }
                    else
                    {
                        continue;
                    }


                }
            }
            return path;
        }



        /// <summary>
        /// Follows parentNode links back from endNode until reaching startNode by reference, then
        /// reverses the list, so it runs from the first step after start up to endNode and leaves
        /// start out.
        /// </summary>
        List<AstarNode> RetracePath(AstarNode startNode, AstarNode endNode)
        {
            List<AstarNode> path = new List<AstarNode>();
            AstarNode currentNode = endNode;
            while (currentNode != startNode)
            {
                path.Add(currentNode);
                currentNode = currentNode.parentNode;
            }

            path.Reverse();
            return path;
        }




        /// <summary>
        /// 获取某个Node的相邻node
        /// </summary>
        /// <param name="node"></param>
        /// <param name="getVerticalneighbours"></param>
        /// <returns></returns>
        List<AstarNode> GetNeighbours(AstarNode node, bool getVerticalneighbours=false)
        {
            List<AstarNode> neighbours = new List<AstarNode>();
            // Candidate coordinates are node.x + x and node.z + y; z reaches only tempY, which
            // together with x and y decides which iteration is skipped.
            for (int x = -1; x <= 1; x++)
            {
                for (int z = -1; z <= 1; z++)
                {
                    for (int y = -1; y <= 1; ++y)
                    {
                        int tempY = z;
                        
                        if (!getVerticalneighbours)
                        {
                            tempY = 0;
                        }

                        if (x == 0 && tempY == 0 && y == 0)
                        {
                            continue;
                        }
                        AstarNode tempNode = new AstarNode
                        {
                            x = node.x + x,
                         
                            z = node.z + y
                        };
                        AstarNode walkableNode = GetNeighbourNode(tempNode, true, node);
                        if (walkableNode != null)
                        {
                            neighbours.Add(walkableNode);
                        }
                    }
                }
            }
            return neighbours;
        }

        /// <summary>
        /// 获取具体的有效的node
        /// </summary>
        /// <param name="adjPos"></param>
        /// <param name="searchTopDown"></param>
        /// <param name="currentNodePos"></param>
        /// <returns></returns>
        AstarNode GetNeighbourNode(AstarNode adjPos, bool searchTopDown, AstarNode currentNodePos)
        {
            // Stays null when the cell is missing or blocked.
            AstarNode walkablePathPos = null;

            AstarNode firstTry = GetNode(adjPos.x, 0, adjPos.z);
            if (firstTry != null && firstTry.isWalkable)
            {
                walkablePathPos = firstTry;
            }
            else if (searchTopDown)
            {
                AstarNode nextTry = GetNode(adjPos.x, 0, adjPos.z);
                if (nextTry != null && nextTry.isWalkable)
                {
                    walkablePathPos = nextTry;
                }
                else
                {
                    nextTry = GetNode(adjPos.x, 0, adjPos.z);
                    if (nextTry != null && nextTry.isWalkable)
                    {
                        walkablePathPos = nextTry;
                    }
                }
            }

            // For a diagonal step both orthogonal cells must be walkable, which stops paths
            // cutting corners; from (5,5) to (6,6), cells (6,5) and (5,6) are both checked.
            int diffx = adjPos.x - currentNodePos.x;
            int diffz = adjPos.z - currentNodePos.z;
            if (Mathf.Abs(diffx) == 1 && Mathf.Abs(diffz) == 1)
            {
                AstarNode firstCheck = GetNode(currentNodePos.x + diffx, 0, currentNodePos.z);
                if (firstCheck == null || !firstCheck.isWalkable)
                {
                    walkablePathPos = null;
                }
                //第二次检测时，校验子节点同父节点在z轴上的距离。
                AstarNode secondCheck = GetNode(currentNodePos.x, 0, currentNodePos.z + diffz);
                if (secondCheck == null || !secondCheck.isWalkable)
                {
                    walkablePathPos = null;
                }
            }
            return walkablePathPos;
        }


        AstarNode GetNode(int x,int y,int z)
        {
            AstarNode node = null;
            // Reads go through AstarComponent.Instance while holding a lock on that same object;
            // the y argument is not used.
            lock (AstarComponent.Instance)
            {
                node = AstarComponent.Instance.GetNode(x, z);
            }

            return node;
        }
        /// <summary>
        /// Octile distance with 10 per straight step and 14 per diagonal: dx=3 and dz=1 give 14*1 +
        /// 10*2 = 34, one diagonal plus two straight moves.
        /// </summary>
        int GetDistance(AstarNode posA,AstarNode posB)
        {
            int distance = 0;
            int dx = Mathf.Abs(posA.x - posB.x);
            int dz = Mathf.Abs(posA.z- posB.z);

            if(dx > dz)
            {
                distance = 14 * dz + 10 * (dx - dz);
            }
            else
            {
                distance = 14 * dx + 10 * (dz - dx);
            }
            return distance;
        }

    }
}
