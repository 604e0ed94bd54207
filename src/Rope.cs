/*
 * Draws a rope that wraps around NodeList points. SetupRope builds a RopeData and a RopeMover that
 * share one NodeList, and UpdateLineRenderer turns their points into LineRenderer positions.
 */
using UnityEngine;

public class Rope : MonoBehaviour
{
    public NodeList nodeList;
    public LineRenderer lineRenderer;

    public RopeData ropeData;
    public RopeMover ropeMover;
    
    public float ropeZ;
    public float ropeWidth;
    public void SetupRope(Vector2 startPos, Vector2 endPos)
    {
        ropeData = new RopeData(startPos, nodeList);
        ropeMover = new RopeMover(ropeData, endPos, nodeList);
    }

    /// <summary>
    /// Valid only after SetupRope, because ropeMover is null until then.
    /// </summary>
    public Vector2 PullPos => ropeMover.GetPullPos(ropeWidth);

    public void UpdateLineRenderer(Vector2 ropeVisualEnd)
    {
        if (ropeData == null) 
            return;
        // One slot per rope point plus one for the free end, so two wrapped nodes give four
        // positions.
        int size = ropeData.PosCount + 1;
        lineRenderer.positionCount = size ;
        lineRenderer.startWidth = ropeWidth;
        lineRenderer.endWidth = ropeWidth;
        for (int i = 0; i < ropeData.PosCount; i++)
        {
            Vector3 posVector;
            Vector2 normal = ropeData.GetSurfaceNormal(i);
      
            // Each wrapped node is shifted half a width along its surface normal so the line rests
            // on the surface. The start point's normal is zero, so it stays where it is.
            posVector = ropeData.GetPos(i) + (normal * ropeWidth / 2);
            posVector.z = ropeZ;
            lineRenderer.SetPosition(i, posVector);
           
        }
        
        Vector3 lastRopeVector = ropeVisualEnd;
        lastRopeVector.z = ropeZ;
        lineRenderer.SetPosition(size - 1, lastRopeVector);
    }
}
