/*
 * Finds the shortest path between two nodes of the road graph and moves an object along it,
 * a little each frame, calling back when it reaches the last node.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Sky.NodeNav
{
    public class NodeNavManager : MonoBehaviour
    {
        Transform navObject;
        /// <summary>
        /// The path is held by reference, and Update reads its nodes' current positions each frame.
        /// </summary>
        List<NodeController> path;
        int nextNodeIndex;
        float speed;
        bool rotate;
        float rotatingSpeed;
        Action onReach;
        bool moving;
        bool paused;

        /// <summary>Shortest path by distance, from and to included; null when the nodes are not joined.</summary>
        public List<NodeController> FindPath(NodeController from, NodeController to)
        {
            // All nodes are gathered each call so GetNeighbours can find nodes that link to the
            // current one.
            NodeController[] allNodes = FindObjectsOfType<NodeController>();
            Dictionary<NodeController, float> distances = new Dictionary<NodeController, float>();
            Dictionary<NodeController, NodeController> previous = new Dictionary<NodeController, NodeController>();
            HashSet<NodeController> closed = new HashSet<NodeController>();
            List<NodeController> open = new List<NodeController> { from };
            distances[from] = 0f;

            while (open.Count > 0)
            {
                // Linear scan for the open node with the least known distance. Every open node has
                // an entry in distances.
                NodeController node = open[0];
                for (int i = 1; i < open.Count; i++)
                {
                    if (distances[open[i]] < distances[node])
                        node = open[i];
                }

                // A node is final once chosen, so reaching to here gives the shortest path. When
                // from equals to, the result is just [to].
                if (node == to)
                {
                    List<NodeController> result = new List<NodeController> { to };
                    while (result[0] != from)
                        result.Insert(0, previous[result[0]]);
                    return result;
                }

                open.Remove(node);
                closed.Add(node);

                // Edges count both ways through GetNeighbours; the cost is the straight-line
                // distance between the two nodes.
                foreach (NodeController next in GetNeighbours(node, allNodes))
                {
                    if (next == null || closed.Contains(next))
                        continue;

                    float distance = distances[node] + Vector3.Distance(node.transform.position, next.transform.position);
                    float known;
                    if (!distances.TryGetValue(next, out known) || distance < known)
                    {
                        distances[next] = distance;
                        previous[next] = node;
                        if (!open.Contains(next))
                            open.Add(next);
                    }
                }
            }
            return null;
        }

        public void MoveNavObject(Transform obj, List<NodeController> path, float speed, bool rotate, float rotatingSpeed, Action onReach = null)
        {
            navObject = obj;
            this.path = path;
            this.speed = speed;
            this.rotate = rotate;
            this.rotatingSpeed = rotatingSpeed;
            this.onReach = onReach;
            nextNodeIndex = 0;
            // A null path leaves the object still. The first target is path[0], so the object
            // first moves onto the start node.
            moving = path != null;
            // A new move clears an earlier pause.
            paused = false;
        }

        public void StopMovingNavObject()
        {
            // Only pauses. The path and next node are kept, so ResumeMovingCar continues from the
            // same point.
            paused = true;
        }

        public void ResumeMovingCar()
        {
            paused = false;
        }

        void Update()
        {
            if (!moving || paused)
                return;

            // One frame's travel is shared across nodes. With speed 10 and a 0.1 s frame, step is
            // 1; a node 0.4 away is reached, and the other 0.6 is spent toward the next node.
            float step = speed * Time.deltaTime;
            while (true)
            {
                Vector3 target = path[nextNodeIndex].transform.position;
                float distance = Vector3.Distance(navObject.position, target);
                if (distance > step)
                {
                    navObject.position = Vector3.MoveTowards(navObject.position, target, step);
                    break;
                }

                navObject.position = target;
                step -= distance;
                nextNodeIndex++;
                if (nextNodeIndex >= path.Count)
                {
                    // moving is cleared and onReach nulled before the callback, so a callback that
                    // starts a new MoveNavObject keeps its own state.
                    moving = false;
                    Action reached = onReach;
                    onReach = null;
                    if (reached != null)
                        reached();
                    // On arrival, rotation is skipped for this frame.
                    return;
                }
            }

            Vector3 direction = path[nextNodeIndex].transform.position - navObject.position;
            // A zero direction would give LookRotation nothing to face, so rotation is skipped
            // then.
            if (rotate && direction.sqrMagnitude > 0f)
            {
                // Slerp clamps rotatingSpeed * deltaTime to 1, so each frame turns that share of
                // the remaining angle.
                navObject.rotation = Quaternion.Slerp(navObject.rotation, Quaternion.LookRotation(direction), rotatingSpeed * Time.deltaTime);
            }
        }

        IEnumerable<NodeController> GetNeighbours(NodeController node, NodeController[] allNodes)
        {
            foreach (NodeController linked in node.linkedNodes)
                yield return linked;

            // A node may appear twice when both nodes list each other. FindPath's distance check
            // keeps only the shorter entry.
            foreach (NodeController other in allNodes)
            {
                if (other.linkedNodes.Contains(node))
                    yield return other;
            }
        }
    }
}
