/*
 * Runs one entry or exit machine. Its public methods set animator triggers and move the game
 * camera. The shootPlane methods forward to GameController or play and stop particles. TurnCamera
 * keeps at most one turning coroutine, held in camRoutine, and turns the machine toward the game
 * camera. StartMachineAnimationController passes each Fortyog call to a static action that any
 * code can subscribe to.
 */
using System.Collections;
using UnityEngine;

public class StartMachine : MonoBehaviour {

    public Animator animator;
    const string comeFull = "full";
    const string comeEmpty = "empty";
    const string emptyOut = "emptyOut";
    const string skipIntro = "skipIntro";

    public ParticleSystem splashParticle;
    public ParticleSystem suckInParticle;

    public Transform spawnPoint;
    public float rotationOffset;

    IEnumerator camRoutine;
    float timer;

    public void ComeInFull() {
        TurnCamera();
        GameController.Instance.cameraController.CameraLerpPos(new Vector3(-3, 2f, -3), new Vector3(0.5f, 0.5f, 0), 50);
        animator.SetTrigger(comeFull);
    }

    public void ComeInEmpty() {
        TurnCamera();
        animator.SetTrigger(comeEmpty);
        GameController.Instance.cameraController.CameraLerpPos(new Vector3(-3, 2f, -3), new Vector3(-2, 1f, 0), 20);
    }

    public void GoOutEmpty() {
        animator.SetTrigger(emptyOut);
    }

    public void SkipIntroAnim() {
        animator.SetTrigger(skipIntro);
        // Skipping also tells the ball to skip its own intro, so the machine and the ball stay in
        // step.
        GameController.Instance.ballController.ball.SkipIntro();
    }

    #region shootPlane

    public void GameControllerDropBall() {
        GameController.Instance.DropDownBall();
    }

    public void RotateShootPS() {
        splashParticle.Play();
    }

    public void BallSuckin() {
        StartCoroutine(GameController.Instance.ballController.ball.Outro());
    }

    public void Suckin() {
        suckInParticle.Play();
    }

    public void StopSuckin() {
        suckInParticle.Stop();
    }
    #endregion

    #region camratating

    void TurnCamera(bool toCam = true) {
        // The previous rotation is stopped first so two coroutines never set transform.rotation at
        // the same time.
        if (camRoutine != null) {
            StopCoroutine(camRoutine);
        }

        camRoutine = ITurnToCamera(toCam);
        StartCoroutine(camRoutine);
    }

    public IEnumerator ITurnToCamera(bool toCam = true) {

        // Only the yaw of the direction toward the camera is kept, plus rotationOffset, so the
        // machine turns about the vertical axis and stays upright.
        Quaternion targetRot = Quaternion.LookRotation(GameController.Instance.cameraController.gameCamera.transform.position - transform.position);
        targetRot.eulerAngles = new Vector3(0, targetRot.eulerAngles.y + rotationOffset, 0);

        if (!toCam) {
            targetRot = Quaternion.identity;
        }

        timer = 0;

        // timer rises by half the frame time, so the loop lasts about two seconds. Lerp starts
        // from the current rotation with a growing t, so the turn eases in and reaches targetRot
        // when timer reaches 1.
        while (timer < 1) {
            timer += Time.deltaTime * 0.5f;
            transform.rotation = Quaternion.Lerp(transform.rotation, targetRot, timer);
            yield return null;
        }
    }
    #endregion
}


public class StartMachineAnimationController : MonoBehaviour {

    /// <summary>
    /// It starts as an empty lambda, so Fortyog can call it without checking for null.
    /// </summary>
    public static System.Action onFortyogas = () => { };


    public void Fortyog() {
        onFortyogas();
    }
}
