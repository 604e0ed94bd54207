/*
 * Keeps RopeData in step with the rope's moving free end. Each accepted move fires RopeMoveEvent,
 * clears the NodeList processed flags, then wraps any nodes found in the triangle swept between
 * the last fixed point, the old end and the new end. It also unwraps the last node once the end
 * crosses back past its stored normal. ropeOldEnd and ropeNewEnd carry the sweep state between
 * these steps.
 */
using Pelnelin;
using UnityEngine;

public class RopeMover
{
    public class RopeMoveEvent : DalEvent<RopeMoveEvent, Vector2> { }
    
     private NodeList nodeList;
     private RopeData ropeData;
     public Vector2 ropeNewEnd; 
     public Vector2 ropeOldEnd; 

    public RopeMover(RopeData ropeData, Vector2 ropeEnd, NodeList nodeList)
    {
        this.ropeData = ropeData;
        this.ropeNewEnd = ropeEnd;
        this.ropeOldEnd = ropeEnd;
        this.nodeList = nodeList;
    }

    public bool MoveRopeMaxLength(Vector2 newRopePos, float ropeMaxLength)
    {
        var difference = newRopePos - ropeNewEnd;
        // Moves shorter than 0.0001 units are ignored, and so is any move that would make the
        // total length exceed ropeMaxLength; both return false.
        if  (difference.magnitude < 0.0001f)
        {
            return false;
        }
        if (ropeData.GetRopeLength(newRopePos) > ropeMaxLength)
        {
             return false;
        }

        return MoveRope(newRopePos);
    }
    public bool MoveRope(Vector2 newRopePos)
    {
        var difference = newRopePos - ropeNewEnd;
        if  (difference.magnitude < 0.0001f)
        {
            return false;
        }
        RopeMoveEvent.Fire(newRopePos);
        
        nodeList.ResetProcessed();
        ropeNewEnd = newRopePos;

        MoveRope();

        // The new end becomes the old end, so the next move sweeps from here.
        ropeOldEnd = ropeNewEnd;
        return true;
    }

    private void MoveRope()
    {
        HandleRopeAdd();
        // After an unwrap, the old end is replaced by its projection on the straightened segment
        // and the whole add/remove pass runs again. This repeats until no node is removed.
        if (HandleRopeRemove(out var newOldRopeEnd))
        {
            ropeOldEnd = newOldRopeEnd;
            MoveRope();
        };
    }




    private bool HandleRopeRemove(out Vector2 newOldRopeEnd)
    {
        if (ropeData.NodeCount > 0)
        {
            
            var node = ropeData.LastNode;
            var difference = ropeNewEnd - node.pos;
            // The end now lies on the positive side of the normal pushed when this node was
            // wrapped, so the rope no longer bends around it.
            if (Vector2.Dot(difference, node.normals.Peek()) > 0.001)
            {
                var linePoint = ropeData.LastNodePos;
                var lastLineNormal = (ropeData.LastNodePos - ropeData.BeforeLastNodePos).normalized;
                // Projects the old end onto the line through the point before the node and the
                // node itself, so the next sweep starts from the straightened segment.
                newOldRopeEnd = linePoint + lastLineNormal *
                                Vector2.Dot(lastLineNormal, ropeOldEnd - linePoint);
              

                ropeData.LastNode.processed = true;
                ropeData.RemoveLastNode();
                // Pops the normal pushed by HandleRopeAdd, which keeps the stack in step with how
                // many times the node is wrapped.
                node.normals.Pop();
                
                return true;
            }
        }
        newOldRopeEnd = Vector2.zero;
        return false;        
    }
    private void HandleRopeAdd()
    {
            var point = ropeData.LastNodePos;
            // The current last node id is passed along with the triangle; a result of -1 ends the
            // loop.
            var currentNodeId = nodeList.GetNodesInsideTriangle(point, ropeOldEnd, ropeNewEnd, ropeData.LastNodeId);
            while (currentNodeId != -1)
            {
                var node = nodeList.GetNode(currentNodeId);

                var moveDirection = (ropeNewEnd - ropeOldEnd).normalized;
                // The normal uses a point slightly past the new end along the move direction and
                // is corrected against the node's surface normal before being stacked for
                // HandleRopeRemove.
                var normalVector = GameMath.GetNormal(point, node.pos, ropeNewEnd + moveDirection);
                
                
                node.normals.Push(GameMath.FixNormal(normalVector, node.surfaceNormal));
                node.processed = true;
                ropeData.AddNode(node.id);
                

                // Each newly wrapped node becomes the triangle's apex for the next search.
                point = ropeData.LastNodePos;
                currentNodeId = nodeList.GetNodesInsideTriangle(point, ropeOldEnd, ropeNewEnd, ropeData.LastNodeId);
            }
    }

    public Vector2 GetPullPos(float ropeWidth)
    {
        return ropeData.LastNodePos + ropeData.LastNodeNormal * ropeWidth;
    }
}
