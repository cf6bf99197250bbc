/*
 * A node of the map's road graph. The nodes it is joined to are set in the Inspector;
 * a link counts both ways (NodeNavManager also follows the nodes that list this one).
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sky.NodeNav
{
    public class NodeController : MonoBehaviour
    {
        public List<NodeController> linkedNodes = new List<NodeController>();
    }
}
