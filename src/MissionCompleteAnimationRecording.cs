/*
 * Over one second, this flies the player along a curved path into the van and straightens the
 * character. It zooms the camera in and slides it toward the van's right end, and it redraws the
 * rope every frame from its anchor to the player.
 */
using Pelnelin;
using System.Collections;
using UnityEngine;

public class MissionCompleteAnimationRecording : MissionCompleteAnimation {
    
    private const float AnimationDuration = 1;
    public Transform cameraButtom;

    public override IEnumerator PlayCompleteAnimation (Player player, Transform cameraTransform, Vector2 ropeAnchorPos,Vector2 vanRightMostPos , Vector2 playerVanPos) {

        Transform playerTransform = player.transform;
        Transform playerCharTransform = player.characterTransform;
        Vector2 playerStartPos = playerTransform.position;
        // The midpoint lies halfway between the start and the van, raised four units. The nested
        // Lerp below gives (1-t)^2 start + t(1-t) mid + t van, e.g. at t 0.5 that is 0.25 start +
        // 0.25 mid + 0.5 van.
        Vector2 playerMidPos = (playerVanPos + playerStartPos) / 2 + Vector2.up * 4;
        Quaternion playerEndRot = Quaternion.identity;
        Quaternion playerStartRot = playerCharTransform.rotation;

        Camera cam = Camera.main;
        float camSizeStart = cam.orthographicSize;
        // The camera size eases down to size / 1.1, e.g. from 10 to about 9.09.
        float camSizeEnd = camSizeStart / 1.1f;
        yield return DalCoroutines.PlayAnimationLoop (AnimationDuration, (float nTime) => {
            var currPos = Vector2.Lerp (Vector2.Lerp (playerStartPos, playerMidPos, nTime), playerVanPos, nTime);
            playerTransform.position = currPos;
            playerCharTransform.rotation = Quaternion.Slerp (playerStartRot, playerEndRot, nTime);

            cam.orthographicSize = DalEasing.Interpolate (camSizeStart, camSizeEnd, nTime, DalEasing.SmoothStop2);

            Vector2 camSize = cam.DalSize ();
            // The start is reread from the camera every frame, so each frame eases from the
            // camera's current position rather than from where it began.
            Vector2 camStartPos = cameraTransform.position;
            Vector2 camEndPos = vanRightMostPos;
            // The view size is recomputed each frame, so the targets follow the zoom. The right
            // edge ends one unit past the van's rightmost point (x - (w/2 - 1) + w/2), and the
            // bottom edge sits on cameraButtom.
            camEndPos.x -= camSize.x / 2 - 1;
            camEndPos.y = cameraButtom.position.y+camSize.y/2;
            var camCurrPos = DalEasing.Interpolate (camStartPos, camEndPos,nTime, DalEasing.SmoothStop2);
            cameraTransform.SetXY (camCurrPos.x, camCurrPos.y);

            player.rope.SetupRope (ropeAnchorPos, playerTransform.position);
            player.rope.UpdateLineRenderer (playerTransform.position);

            return true;
        });
    }
}
