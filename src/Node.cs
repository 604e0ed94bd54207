/*
 * Builds a flat list of polygon vertices in which each node knows its ring neighbours by id. It
 * then searches that list for the vertex inside a triangle that lies at the smallest angle from
 * the triangle's first edge. The processed flag excludes nodes from searches, and ResetProcessed
 * clears it on every node.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Node {
    public bool processed = false;
    public Vector2 surfaceNormal = Vector2.zero;
    public Vector2 pos;
    public int id = -1;

    public int neighborId1 = -1;
    public int neighborId2 = -1;

    public Stack<Vector2> normals = new Stack<Vector2> ();
}

public class NodeList {
    List<Node> nodes = new List<Node> ();

    /// <summary>
    /// Ids equal list indices, so GetNode can index directly, and each polygon becomes a closed
    /// ring. Example: with 3 nodes stored, a 4-point polygon gets ids 3 to 6; node 3 has neighbours
    /// 6 and 4, and node 6 has neighbours 5 and 3. surfaceNormals needs at least as many entries as
    /// positions.
    /// </summary>
    public void AddPolygon (Vector2[] positions, Vector2[] surfaceNormals) {
        int offset = nodes.Count;
        for (int i = offset; i < offset + positions.Length; i++) {
            Node node = new Node ();
            node.id = i;

            int prevId = i - 1;
            if (prevId < offset) {
                prevId = offset + positions.Length - 1;
            }

            int nextId = i + 1;
            if (nextId > offset + positions.Length - 1) {
                nextId = offset;
            }

            node.neighborId1 = prevId;
            node.neighborId2 = nextId;
            node.pos = positions[(i - offset)];
            node.surfaceNormal = surfaceNormals[(i - offset)];
            nodes.Add (node);
        }
    }

    public int GetNodesInsideTriangle (Vector2 t1, Vector2 t2, Vector2 t3, int lastNodeId) {
        //Test each node within triangle
        int closestNodeId = -1;
        float minAngle = float.MaxValue;
        float minDist = float.MaxValue;

        // The squared side lengths pick the longest side. A circle around its midpoint with radius
        // equal to that whole side encloses the triangle, so nodes outside it skip the exact
        // containment test.
        float t1t2 = (t1 - t2).sqrMagnitude;
        float t1t3 = (t1 - t3).sqrMagnitude;
        float t2t3 = (t2 - t3).sqrMagnitude;

        Vector2 centerPoint;
        float maxDist;
        if (t1t2 > t1t3) {
            if (t1t2 > t2t3) {
                centerPoint = (t1 + t2) / 2;
                maxDist = t1t2;
            } else {
                centerPoint = (t2 + t3) / 2;
                maxDist = t2t3;
            }
        } else if (t1t3 > t2t3) {
            centerPoint = (t1 + t3) / 2;
            maxDist = t1t3;
        } else {
            centerPoint = (t2 + t3) / 2;
            maxDist = t2t3;
        }

        for (int i = 0; i < nodes.Count; i++) {
            Node currNode = nodes[i];
            //Don't check the node form which the search starts, or an already processed node
            if (!currNode.processed && currNode.id != lastNodeId) {

                float currDist = (currNode.pos - centerPoint).sqrMagnitude;
                if (currDist < maxDist && GameMath.DoesTriangleContains (t1, t2, t3, currNode.pos)) {

                    float angle = GameMath.AngleBetweenLineAndPoint (t1, t2, currNode.pos);
                    float dist = (currNode.pos - t1).magnitude;
                    // The smallest angle from edge t1-t2 wins, and ties within Epsilon go to the
                    // node nearer t1. If no node qualifies, -1 is returned.
                    if ((angle < minAngle) || (Mathf.Abs (angle - minAngle) < Mathf.Epsilon && dist < minDist)) {
                        closestNodeId = currNode.id;
                        minAngle = angle;
                        minDist = dist;
                    }
                }
            }
        }

        return closestNodeId;
    }

    /// <summary>
    /// Only the list is new; the Node objects are shared, so processed flags set through one copy
    /// show in the other.
    /// </summary>
    public NodeList Copy () {
        List<Node> nodeList = new List<Node> ();
        nodeList.AddRange (nodes);
        return new NodeList () {
            nodes = nodeList
        };
    }

    public Node GetNode (int id) {
        return nodes[id];
    }

    public void ResetProcessed () {
        for (int i = 0; i < nodes.Count; i++) {
            nodes[i].processed = false;
        }
    }

    /// <summary>
    /// Shape points are turned into world coordinates, while shape.normals are passed on unchanged.
    /// </summary>
    public static NodeList CreateNodeList (Shape2D[] shape2Ds) {
        NodeList nodeList = new NodeList ();
        foreach (Shape2D shape in shape2Ds) {
            Vector2[] globalPointCoordinates = new Vector2[shape.localPoints.Length];
            for (int i = 0; i < shape.localPoints.Length; i++) {
                globalPointCoordinates[i] = shape.transform.TransformPoint (shape.localPoints[i]);
            }
            nodeList.AddPolygon (globalPointCoordinates, shape.normals);
        }

        return nodeList;
    }
}
