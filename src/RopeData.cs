/*
 * Stores the rope as startPos followed by the ordered ids of the NodeList nodes it wraps around.
 * Position 0 is startPos and position k is the k-th wrapped node, so every getter maps an index
 * through ropeNodes[k - 1].
 */
using System.Collections.Generic;
using UnityEngine;

public class RopeData
{
    public Vector2 startPos;

    private NodeList nodeList;
    private List<int> ropeNodes = new List<int>();

    public RopeData(Vector2 startPos, NodeList nodeList)
    {
        this.startPos = startPos;
        this.nodeList = nodeList;
    }

    public int NodeCount => ropeNodes.Count;
    /// <summary>
    /// PosCount includes startPos, so an unwrapped rope has NodeCount 0 and PosCount 1.
    /// </summary>
    public int PosCount => ropeNodes.Count + 1;

    public Vector2 GetPos(int nodeIndex)
    {
        if (nodeIndex == 0)
            return startPos;
        return nodeList.GetNode(ropeNodes[nodeIndex - 1]).pos;
    }

    public Vector2 GetSurfaceNormal(int nodeIndex)
    {
        if (nodeIndex == 0)
        {
            return Vector2.zero;
        }

        return nodeList.GetNode(ropeNodes[nodeIndex - 1]).surfaceNormal;
    }

    public Vector2 BeforeLastNodePos
    {
        // Needs at least one wrapped node; with exactly one, this returns startPos.
        get => GetPos(PosCount - 2);
    }

    /// <summary>
    /// -1 stands for "no wrapped node" and is also passed on to NodeList queries.
    /// </summary>
    public int LastNodeId => ropeNodes.Count == 0 ? -1 : ropeNodes[ropeNodes.Count - 1];

    public Node LastNode
    {
        get
        {
            var nodeId = LastNodeId;
            if (nodeId == -1)
            {
                Debug.LogError("Don't call this method without checking rope node size!");
                return null;
            }

            return nodeList.GetNode(nodeId);
        }
    }

    /// <summary>
    /// Falls back to startPos when nothing is wrapped.
    /// </summary>
    public Vector2 LastNodePos => GetPos(PosCount - 1);
    public Vector2 LastNodeNormal
    {
        get
        {
            var nodeId = LastNodeId;
            if (nodeId == -1)
            {
                return Vector2.zero;
            }

            // Top of the node's normals stack, which is the normal pushed when it was last
            // wrapped.
            return nodeList.GetNode(nodeId).normals.Peek();
        }
    }

    public void AddNode(int nodeId)
    {
        ropeNodes.Add(nodeId);
    }
    
    public void RemoveLastNode()
    {
        // Expects at least one node; RopeMover checks NodeCount before calling this.
        ropeNodes.RemoveAt(ropeNodes.Count - 1);
    }

    /// <summary>
    /// Sums the fixed segments and then adds the free segment to endPos. For example, start (0,0),
    /// one node at (3,4) and end (3,10) give 5 + 6 = 11.
    /// </summary>
    public float GetRopeLength(Vector2 endPos)
    {
        float length = 0;
        for (int i = 0; i < PosCount - 1; i++)
        {
            length += (GetPos(i) - GetPos(i + 1)).magnitude;
        }

        length += (endPos - LastNodePos).magnitude;
        return length;
    }
}
