/*
 * Spawns a start machine and an end machine from one prefab at the level's start and end
 * positions, parented to this object. Once subscribed, GameController's onInitialized makes the
 * start machine bring the ball in, and onBallFinished brings the end machine in empty. A restart
 * calls ReInitForRestart to destroy both, then Initialize(true) to spawn them again.
 */
using UnityEngine;

public class StartMachineController : MonoBehaviour {

    public StartMachine machinePrefab;

    StartMachine startMachine;
    StartMachine endMachine;

    public StartMachine EndMachine {
        get {
            return endMachine;
        }
    }

    /// <summary>
    /// This is valid only between Initialize and ReInitForRestart, while endMachine is set.
    /// </summary>
    public Vector3 endMachineSpawnPoint { get { return endMachine.spawnPoint.transform.position; } }

    public void Initialize(bool isRestarted = false) {
        startMachine = SpawnMachine(GameController.Instance.levelController.level.LevelData.StartPosition);
        endMachine = SpawnMachine(GameController.Instance.levelController.level.LevelData.EndPosition);

        // Handlers are added only on the first initialize; a restart adding them again would run
        // each handler twice.
        if (!isRestarted) {
            GameController.Instance.onBallFinished += OnBallFinished;
            GameController.Instance.onInitialized += OnInitialized;
        }
    }

    public void ReInitForRestart() {
        Destroy(startMachine.gameObject);
        Destroy(endMachine.gameObject);
        startMachine = null;
        endMachine = null;
    }

    void OnInitialized() {
        DropDownBall(false);
    }

    public void DropDownBall(bool skipIntroAnim) {
        startMachine.ComeInFull();
        if (skipIntroAnim) { SkipIntroAnim(); }
    }

    public void SkipIntroAnim() {
        startMachine.SkipIntroAnim();
    }

    void OnBallFinished() {
        endMachine.ComeInEmpty();
    }

    StartMachine SpawnMachine(Position position) {
        StartMachine spawnedMachine = Instantiate(machinePrefab);
        spawnedMachine.transform.SetParent(transform);
        // Scale is reset after parenting so a scaled parent does not change the machine's size.
        spawnedMachine.transform.localScale = Vector3.one;

        // The level turns the grid position into a world position and rotation, so the machine
        // faces the way the level data says.
        Level.WorldCoords startWorldCoords = GameController.Instance.levelController.level.GetWorldCoordsForPosition(position);
        spawnedMachine.transform.position = startWorldCoords.position;
        spawnedMachine.transform.rotation = startWorldCoords.rotation;

        return spawnedMachine;
    }
}
