/*
 * The game camera rig that follows the ball. Initialize puts the camera of the level's theme under
 * the rig, in place of the one it had (the level editor runs it again when the theme changes and
 * makes that camera its 3D view's). In the game the camera then stands at an offset from the
 * ball's line (the ball's path without its hops) and looks at a point offset from it;
 * cameraOffset and ballPosOffset are the offsets while playing, and CameraLerpPos eases the camera
 * to other ones, faster the higher the speed.
 */
using System.Collections;
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public Camera gameCamera;
    public Vector3 cameraOffset;
    public Vector3 ballPosOffset;
    [HideInInspector] public Scenes scene;

    private Vector3 currentCameraOffset;
    private Vector3 currentBallPosOffset;
    private Vector3 targetCameraOffset;
    private Vector3 targetBallPosOffset;
    private float lerpSpeed;

    public IEnumerator Initialize()
    {
        ThemeId theme = scene == Scenes.LevelEditor ? LevelEditorController.Instance.ThemeID : GameController.Instance.levelController.level.Theme;

        if (gameCamera != null)
        {
            Destroy(gameCamera.gameObject);
        }
        gameCamera = Instantiate(PrefabDatabase.Instance.GetThemeForId(theme).gameCamera, transform, false);

        if (scene == Scenes.LevelEditor)
        {
            Level3DEditorController.Instance.AddEditorGameObjectsAndInitializeCamera(gameCamera);
        }
        else
        {
            currentCameraOffset = targetCameraOffset = cameraOffset;
            currentBallPosOffset = targetBallPosOffset = ballPosOffset;
            FollowBall();
        }
        yield break;
    }

    public void CameraLerpPos(Vector3 cameraOffset, Vector3 ballPosOffset, int speed)
    {
        targetCameraOffset = cameraOffset;
        targetBallPosOffset = ballPosOffset;
        lerpSpeed = speed;
    }

    private void LateUpdate()
    {
        if (scene != Scenes.Ingame || GameController.Instance.ballController.ball == null)
        {
            return;
        }

        currentCameraOffset = Vector3.Lerp(currentCameraOffset, targetCameraOffset, lerpSpeed * Time.deltaTime);
        currentBallPosOffset = Vector3.Lerp(currentBallPosOffset, targetBallPosOffset, lerpSpeed * Time.deltaTime);
        FollowBall();
    }

    private void FollowBall()
    {
        Ball ball = GameController.Instance.ballController.ball;
        Vector3 line = new Vector3(ball.lineX, ball.lineY, ball.lineZ);

        gameCamera.transform.position = line + currentCameraOffset;
        gameCamera.transform.rotation = Quaternion.LookRotation(line + currentBallPosOffset - gameCamera.transform.position);
    }
}
