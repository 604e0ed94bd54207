/*
 * Flies the player over one second along a curved path from its current spot to the van position.
 * At the same time it straightens the character's rotation, narrows the orthographic camera size
 * by a factor of 1.1 and pans the camera toward the van. The rope is rebuilt from its anchor to
 * the player on every frame so it follows the flight. The method is virtual and only ends after
 * the loop does, so a caller can yield on it.
 */
using System.Collections;
using Pelnelin;
using UnityEngine;

public class MissionCompleteAnimation : MonoBehaviour
{
    private const float AnimationDuration = 1.0f;

    public virtual IEnumerator PlayCompleteAnimation(Player player, Transform cameraTransform,
        Vector2 ropeAnchorPos, Vector2 vanRightMostPos, Vector2 playerVanPos)
    {
        var playerTransform = player.transform;
        var playerCharTransform = player.characterTransform;
        var playerStartPos = (Vector2) playerTransform.position;
        // The mid point lies halfway between start and van and 4 units higher, and the nested Lerp
        // gives a curved path that bows upward toward it.
        var playerMidPos = (playerVanPos + playerStartPos) / 2f + Vector2.up * 4;
        var playerEndRot = Quaternion.identity;

        var playerStartRot = playerCharTransform.rotation;

        var cam = Camera.main;
        var camSizeStart = cam.orthographicSize;
        var camSizeEnd = camSizeStart / 1.1f;

        yield return DalCoroutines.PlayAnimationLoop(AnimationDuration, nTime =>
        {
            var pos = Vector2.Lerp(Vector2.Lerp(playerStartPos, playerMidPos, nTime), playerVanPos, nTime);

            playerTransform.position = pos;
            playerCharTransform.rotation = Quaternion.Slerp(playerStartRot, playerEndRot, nTime);

            cam.orthographicSize = DalEasing.Interpolate(camSizeStart, camSizeEnd, nTime, DalEasing.SmoothStop2);

            var curCamSize = cam.DalSize();
            // The start is read from the camera each frame, so every step eases from wherever the
            // camera already is, not from where it began.
            var camStartPos = (Vector2) cameraTransform.position;
            var camEndPos = vanRightMostPos;
            // With a current size x of 20 and a van right-most x of 50, the target x is 50 - (10 -
            // 1) = 41.
            camEndPos.x -= curCamSize.x / 2 - 1f;
            camEndPos.y = playerVanPos.y;

            var camCurPos = DalEasing.Interpolate(camStartPos, camEndPos, nTime, DalEasing.SmoothStop2);

            cameraTransform.SetXY(camCurPos.x, camCurPos.y);

            player.rope.SetupRope(ropeAnchorPos, playerTransform.position);
            player.rope.UpdateLineRenderer(playerTransform.position);

            return true;
        });
    }
}
