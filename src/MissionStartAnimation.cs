/*
 * Places the player 1.5 units left of the rope anchor and attaches the rope. Over one second it
 * then swings the player along a curved path to the end position, bowing toward a point 10 units
 * above the start at the end's x. The camera is snapped to the player each frame, and the rope
 * mover and line renderer follow.
 */
using System.Collections;
using Pelnelin;
using UnityEngine;

public class MissionStartAnimation : MonoBehaviour
{
    private const float AnimationDuration = 1.0f;

    public IEnumerator PlayStartAnimation(Player player, Transform camera, Vector2 playerEndPos, Vector2 ropeAnchorPos)
    {
        var playerStartPos = ropeAnchorPos + Vector2.left * 1.5f;
        var playerMidPos = playerStartPos;
        playerMidPos.x = playerEndPos.x;
        playerMidPos += Vector2.up * 10;

        var playerTransform = player.transform;
        playerTransform.position = playerStartPos;

        player.rope.SetupRope(ropeAnchorPos, playerTransform.position);

        yield return DalCoroutines.PlayAnimationLoop(AnimationDuration, nTime =>
        {
            var pos = Vector2.Lerp(Vector2.Lerp(playerStartPos, playerMidPos, nTime), playerEndPos, nTime);

            playerTransform.position = pos;
            camera.SetXY(pos.x, pos.y);

            player.rope.ropeMover.MoveRope(pos);
            player.rope.UpdateLineRenderer(pos);

            return true;
        });
    }
}
