/*
 * Drives a rhythm-game ball from beat to beat. Action turns a requested move into start and end
 * world coordinates plus an arc. Each playing frame, Update samples that move by the beat clock's
 * progress through the beat, blends into a second move when one arrives after the beat, and
 * squashes the scale from a curve. Pickups, checkpoints and kills are queued with a beat fraction
 * and fired by Update once progress reaches it. Increment must commit the target tile before the
 * next Action, since CalculateParams starts from currentPosition. Intro, Outro and Death are
 * coroutines that animate the body and its accessory spots, switching the per-frame rotation and
 * animator off and back on.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Ball : MonoBehaviour {
	/// <summary>
	/// One beat's move: the action whose arc curve is sampled, how tall that arc is scaled, and the
	/// start and end world coordinates and rotations interpolated across the beat.
	/// </summary>
	private struct BallParams {
		public BallActionType currentAction;
		public float curveMultiplier;
		public Vector3 startCoords;
		public Vector3 endCoords;
		public Quaternion startRotation;
		public Quaternion endRotation;
		public override string ToString() {
			return $"BallParams action: {currentAction}, startCoords: {startCoords}, endCoords {endCoords}";
		}
	}

	/// <summary>
	/// One sampled frame of a move: the straight-line position between start and end, plus curveY,
	/// a vertical arc offset that Update multiplies by the tile height.
	/// </summary>
	private struct BallMovement {
		public float lineX;
		public float lineY;
		public float lineZ;
		public float curveY;
		public Quaternion rotation;
	}

	public BallCurves curvesPrefab;
	/// <summary>
	/// Gates the per-frame rotation in Update. Intro, Outro and Death clear it while they animate
	/// the body, and Intro and Outro set it again when they hand control back.
	/// </summary>
	private bool ballMove;

	// RandomRotation varas
	private float rotationDelay;
	/// <summary>
	/// State for RandomRotation, together with rotationDelay: a wait, then a yaw speed applied for
	/// a span, with rotateToOrig choosing between swinging out and returning to zero yaw.
	/// </summary>
	private float rotationSpeed;
	private float rotationTime;
	private Quaternion randomRotation;
	private bool rotateToOrig;
	/// <summary>
	/// Squash value at the start of the boing curve; RandomRotation only advances while the current
	/// squash exceeds it by squezeValueOffset.
	/// </summary>
	private float startSquezeValue;
	/// <summary>
	/// Each vector is a min and max pair passed to UnityEngine.Random.Range in RandomizeRotValues.
	/// </summary>
	public Vector2 randomRotationDelay = new Vector2(1, 2);
	public Vector2 randomRotationSpeed = new Vector2(1, 2);
	public Vector2 randomRotationTime = new Vector2(1, 2);
	public float squezeValueOffset = 0.1f;
	public float splashEndAnimationDistance = 100;
	public float splashEndAnimationTime = 10;
	/// <summary>
	/// Length, in beat-clock time, of the blend from the step move into a jump move that arrived
	/// after the beat; at 0.01 or less Update switches straight to the jump move.
	/// </summary>
	public float stepJumpLerpTime = 0.15f;
	private float squezeY;

	/// <summary>
	/// Written by Update each playing frame for other code to read; lineY only changes once the
	/// beat passes the jump threshold, following the move sampled at t2.
	/// </summary>
	[HideInInspector]
	public float lineX;
	[HideInInspector]
	public float lineY;
	[HideInInspector]
	public float lineZ;
	[HideInInspector]
	public Quaternion rotation;

	/// <summary>
	/// Empty delegate by default, so invoking it with no subscribers does nothing.
	/// </summary>
	public System.Action onBallBlink = () => { };

	/// <summary>
	/// Last step move sampled by Update; SetBallForAnimation reads its rotation.
	/// </summary>
	BallMovement stepMovement;

	/// <summary>
	/// currentPosition is the tile the ball moves from; nextPosition is the target set by Action
	/// and copied over by Increment.
	/// </summary>
	Position currentPosition;
	Position nextPosition;

	BallCurves curves;
	float beatLength;
	float startTime;

	/// <summary>
	/// Set when Action receives an after-beat move. While it is false, Update keeps
	/// stepJumpLerpStartTime at the current time, so the blend starts from the frame the jump
	/// arrives.
	/// </summary>
	bool stepJumpLerpNeeded;
	float stepJumpLerpStartTime;

	BallParams stepParams;
	BallParams jumpParams;

	/// <summary>
	/// Previous frame's computed target, not the rendered position; Update places the ball halfway
	/// between it and the new target to soften changes.
	/// </summary>
	Vector3 previousCoords;

	/// <summary>
	/// A pending kill: Action and SetWillBeKilled ignore other start indices while it is set, and
	/// Update fires it when beat progress reaches killAtT.
	/// </summary>
	bool willBeKilled = false;
	int killAtIndex = 0;
	float killAtT = 0f;

	/// <summary>
	/// Pending pickup and checkpoint, each fired by Update when beat progress reaches its fraction
	/// and then cleared.
	/// </summary>
	TileData willPickUp = null;
	float pickupAtT = 0f;

	TileData willCheckpoint = null;
	float checkpointAtT = 0f;

	Animator animator;

	public Transform Base;
	Vector3 origScale;

	public GameObject splashCamPs;
	public GameObject BlobSplashPs;
	private ParticleSystem blobPS;

	/// <summary>
	/// Holds the running Intro so Kill and SkipIntro can stop it; turnCoroutine holds the turn
	/// toward the camera that Intro starts.
	/// </summary>
	private IEnumerator coroutine;
	private Coroutine turnCoroutine;

	[HideInInspector]
	public bool skipIntro;
	private Quaternion toCamRot;
	private Quaternion origRot;

	/// <summary>
	/// Intro uses these as parallel lists: the accessory transforms still to animate and their
	/// stored scales, removed together by index.
	/// </summary>
	List<Vector3> origScales = new List<Vector3>();
	List<Transform> objToSuckIn = new List<Transform>();

	MovableAccessories moveACC;

	/// <summary>
	/// The curve set is instantiated per ball and parented to it; dead and skipIntro are reset so a
	/// fresh ball can run Kill and Intro.
	/// </summary>
	private void Awake() {
		curves = Instantiate(curvesPrefab);
		curves.transform.parent = this.transform;
		animator = GetComponent<Animator>();
		moveACC = GetComponent<MovableAccessories>();
		dead = false;
		skipIntro = false;
	}

	public AnimationCurve scaleCurve;
	public AnimationCurve scaleCurveOutro;
	public AnimationCurve positionCurve;

	/// <summary>
	/// Must run after Awake, since it reads the boing curve from the instantiated curve set. Both
	/// positions start on the same tile, so the first step has zero length. The animator is left
	/// disabled until Intro or SkipIntro enables it.
	/// </summary>
	public void Initialize(CharacterId id, Position initialPosition) {
		currentPosition = initialPosition;
		nextPosition = initialPosition;
		stepParams.startCoords = GameController.Instance.levelController.level.GetWorldCoordsForPosition(initialPosition).position;
		stepParams.endCoords = stepParams.startCoords;
		previousCoords = stepParams.startCoords;
		lineX = stepParams.startCoords.x;
		lineY = stepParams.startCoords.y;
		lineZ = stepParams.startCoords.z;
		startSquezeValue = curves.boingScaleCurve.keys[0].value;
		animator.SetBool(inGame, true);
		animator.enabled = false;

		//Blob splash
		GameObject ps = Instantiate(BlobSplashPs, transform);
		ps.transform.localPosition = Vector3.zero;
		blobPS = ps.GetComponentInChildren<ParticleSystem>();
	}

	/// <summary>
	/// Stores the body's scale and the current step rotation, then shrinks the body to nothing so
	/// Intro can grow it back. SkipIntro restores origScale, so this needs to run before either.
	/// </summary>
	public void SetBallForAnimation() {
		//Ball scale for animation
		origScale = Base.transform.localScale;
		origRot = stepMovement.rotation;
		Base.transform.localScale = Vector3.zero;
	}
	/// <summary>
	/// Hides every instantiated accessory in the list; Intro later scales only the four spot
	/// objects back up.
	/// </summary>
	private void NullAccScale() {
		for (int i = 0; i < moveACC.accessoriesList.Count; i++) {
			if (moveACC.accessoriesList[i].instancedObject != null) moveACC.accessoriesList[i].instancedObject.transform.localScale = Vector3.zero;
		}
	}
	/// <summary>
	/// The Intro enumerator is kept in coroutine so Kill or SkipIntro can stop it later.
	/// </summary>
	public void Appear() {
		if (!skipIntro) {
			coroutine = Intro();
			StartCoroutine(coroutine);
		}
	}
	/// <summary>
	/// Turns Base over time seconds. Toward the camera, it first snaps to the tile rotation, then
	/// aims at the camera keeping only yaw, offset by 90 degrees. Each frame it lerps from the
	/// current rotation by the growing timer, so the last frame, with timer at 1, lands exactly on
	/// the target. Turning back recomputes the tile rotation every frame.
	/// </summary>
	public IEnumerator ITurnToCamera(float time, bool ToCamera = true) {
		Quaternion tempRot = origRot;
		if (ToCamera) {
			Base.transform.localRotation = CalculateParams(BallActionType.Step, 0, 0, 0).endRotation;
			tempRot = Quaternion.LookRotation(GameController.Instance.cameraController.gameCamera.transform.position - Base.transform.position);
			tempRot.eulerAngles = new Vector3(0, tempRot.eulerAngles.y - 90, 0);          
		}

		float timer = 0;
		while (timer<1) {
			timer += Time.deltaTime / time;
			Base.transform.rotation = Quaternion.Lerp(Base.transform.rotation, ToCamera ? tempRot : CalculateParams(BallActionType.Step, 0, 0, 0).endRotation, timer);
			yield return null;
		}
	}

	public Position GetPosition() {
		return currentPosition;
	}

	void Update() {
		if (GameController.Instance.state != GameState.Playing) {
			return;
		}

		float cellHeight = ConfigDatabase.Instance.levelConfig.tileHeight;
		// t runs 0 to 1 across the whole beat; t2 runs from the jump-threshold fraction of the
		// beat to its end. InverseLerp clamps both. With beatLength 0.5 and threshold 0.6, t2
		// starts moving 0.3 after startTime and reaches 1 at 0.5.
		float t = Mathf.InverseLerp(startTime, startTime + beatLength, GameController.Instance.beatController.CurrentTime);
		float t2 = Mathf.InverseLerp(startTime + (beatLength * ConfigDatabase.Instance.jumpTreshold), startTime + beatLength, GameController.Instance.beatController.CurrentTime);

		// Plays the splash once near the start of each beat; the gap between 0.1 and 0.15 keeps it
		// from retriggering until progress has clearly moved on.
		if (t <= 0.1f && !psTriggered) {

			//Play splash
			if (blobPS != null) {
				blobPS.Play();
			}
			psTriggered = true;

		} else if (t >= 0.15f) {
			psTriggered = false;
		}


		float offset = GameController.Instance.ballController.bouncingVerticalOffset;
		stepMovement = CalculateMovement(stepParams, t);
		if (GameController.Instance.beatController.CurrentTime >= startTime + (beatLength * ConfigDatabase.Instance.jumpTreshold)) {

			if (stepJumpLerpNeeded) {
				lineY = CalculateMovement(jumpParams, t2).lineY;
			} else {
				lineY = CalculateMovement(stepParams, t2).lineY;
			}
		}

		// Arc height is in tiles, so curveY times the tile height raises the straight-line point;
		// the controller's bouncing offset is then subtracted.
		Vector3 stepPos = new Vector3(stepMovement.lineX, stepMovement.lineY + stepMovement.curveY * cellHeight - offset, stepMovement.lineZ);
		Quaternion stepRot = stepMovement.rotation;
		Vector3 calculatedCoords = new Vector3();
		Quaternion calculatedQuaternion = new Quaternion();
		if (stepJumpLerpNeeded) {
			BallMovement jumpMovement = CalculateMovement(jumpParams, t);
			Vector3 jumpPos = new Vector3(jumpMovement.lineX, jumpMovement.lineY + jumpMovement.curveY * cellHeight - offset, jumpMovement.lineZ);
			Quaternion jumpRot = jumpMovement.rotation;

			// tt is 0 at the frame the jump arrived and 1 after stepJumpLerpTime, moving the ball
			// from the step path onto the jump path instead of snapping.
			float tt = Mathf.InverseLerp(stepJumpLerpStartTime, stepJumpLerpStartTime + stepJumpLerpTime, GameController.Instance.beatController.CurrentTime);
			if (stepJumpLerpTime <= 0.01f) {
				calculatedCoords = jumpPos;
				calculatedQuaternion = jumpRot;
			} else {
				calculatedCoords = Lerp(stepPos, jumpPos, tt);
				calculatedQuaternion = Quaternion.Lerp(stepRot, jumpRot, tt);
			}
		} else {
			stepJumpLerpStartTime = GameController.Instance.beatController.CurrentTime;
			calculatedCoords = stepPos;
			calculatedQuaternion = stepRot;
		}

		// Averaging with the previous target halves each frame's change.
		transform.localPosition = Vector3.Lerp(previousCoords, calculatedCoords, 0.5f);
		previousCoords = calculatedCoords;

		// Random yaw is layered on top of the move rotation only while ballMove is set.
		if (ballMove) transform.rotation = calculatedQuaternion * RandomRotation();

		lineX = calculatedCoords.x;
		lineZ = calculatedCoords.z;
		rotation = transform.rotation;

		// Kill, pickup and checkpoint each compare the current beat progress against the fraction
		// they were queued with.
		if (willBeKilled && t >= killAtT) {
			GameController.Instance.KillBall();
			willBeKilled = false;
		}
		if (willPickUp != null && t >= pickupAtT) {
			PickUpNow();
		}
		if (willCheckpoint != null && t >= checkpointAtT) {
			CheckpointNow();
		}

		if (GameController.Instance.state == GameState.Playing) {
			// Height comes from the boing curve and width is 2 minus it, so a value of 1.2 gives x
			// and z of 0.8.
			squezeY = curves.boingScaleCurve.Evaluate(t);
			float otherAxis = 2 - squezeY;
			transform.localScale = new Vector3(otherAxis, squezeY, otherAxis);
		}
	}
	/// <summary>
	/// Two-phase yaw wander on randomYaw. After a delay it turns at rotationSpeed for rotationTime;
	/// after another delay it returns toward zero at the same speed until within 0.01 degrees,
	/// rerolling values at each switch. Time only counts on frames where the squash passes the
	/// threshold. On the first call every counter is zero, so it rerolls at once and enters the
	/// return phase with nothing to undo.
	/// </summary>
	private Quaternion RandomRotation() {
		float rotationStep = squezeY >= startSquezeValue + squezeValueOffset ? (Time.deltaTime) : 0;
		if (!rotateToOrig) {
			if (rotationDelay <= 0) {
				if (rotationTime <= 0) {
					RandomizeRotValues();
					rotateToOrig = true;
				} else {
					rotationTime -= rotationStep;
					randomYaw += rotationStep * rotationSpeed;
				}
			} else {
				rotationDelay -= rotationStep;
			}
		} else {
			if (rotationDelay <= 0) {
				if (Mathf.Abs(randomYaw) <= 0.01f) {
					RandomizeRotValues();
					rotateToOrig = false;
				} else {
					if (randomYaw > 0) {
						randomYaw -= rotationStep * Mathf.Abs(rotationSpeed);
					} else {
						randomYaw += rotationStep * Mathf.Abs(rotationSpeed);
					}
				}
			} else {
				rotationDelay -= rotationStep;
			}
		}
		randomRotation.eulerAngles = new Vector3(0, randomYaw, 0);
		return randomRotation;
	}
	/// <summary>
	/// Range(0, 3) on ints returns 0, 1 or 2, so the speed is negative one time in three, and
	/// negative spins last half as long.
	/// </summary>
	private void RandomizeRotValues() {
		rotationTime = UnityEngine.Random.Range(randomRotationTime.x, randomRotationTime.y);
		rotationSpeed = UnityEngine.Random.Range(randomRotationSpeed.x, randomRotationSpeed.y);
		rotationSpeed = UnityEngine.Random.Range(0, 3) > 0 ? rotationSpeed : -rotationSpeed;
		if (rotationSpeed < 0) rotationTime *= 0.5f;
		rotationDelay = UnityEngine.Random.Range(randomRotationDelay.x, randomRotationDelay.y);
	}

	/// <summary>
	/// Callers pass clamped progress. Position and rotation interpolate linearly, while the arc
	/// comes from the action's curve scaled by curveMultiplier.
	/// </summary>
	private BallMovement CalculateMovement(BallParams ballParams, float t) {
		BallMovement movement;
		movement.curveY = curves.GetCurve(ballParams.currentAction).Evaluate(t) * ballParams.curveMultiplier;
		movement.lineX = Mathf.Lerp(ballParams.startCoords.x, ballParams.endCoords.x, t);
		movement.lineY = Mathf.Lerp(ballParams.startCoords.y, ballParams.endCoords.y, t);
		movement.lineZ = Mathf.Lerp(ballParams.startCoords.z, ballParams.endCoords.z, t);
		movement.rotation = Quaternion.Lerp(ballParams.startRotation, ballParams.endRotation, t);

		return movement;
	}

	private Vector3 Lerp(Vector3 from, Vector3 to, float t) {
		return new Vector3(Mathf.Lerp(from.x, to.x, t), Mathf.Lerp(from.y, to.y, t), Mathf.Lerp(from.z, to.z, t));
	}

	/// <summary>
	/// Kills queued for another start index block new moves. The target is stored before
	/// CalculateParams, which reads nextPosition for the end point. A move arriving after the beat
	/// goes to jumpParams and starts a blend, leaving stepParams untouched; otherwise it replaces
	/// the step move and cancels any blend.
	/// </summary>
	public void Action(BallActionType action, int startIndex, int startHeight, int targetIndex, int targetHeight, float beatTime, float beatLength, bool afterBeat) {
		if (willBeKilled && killAtIndex != startIndex) {
			return;
		}

		startTime = beatTime;
		this.beatLength = beatLength;
		nextPosition.index = targetIndex;
		nextPosition.height = targetHeight;

		if (afterBeat) {
			jumpParams = CalculateParams(action, startIndex, startHeight, targetHeight);
			stepJumpLerpNeeded = true;
		} else {
			stepParams = CalculateParams(action, startIndex, startHeight, targetHeight);
			stepJumpLerpNeeded = false;
		}
	}
	private float randomYaw;
	/// <summary>
	/// Arc height grows with the height change from currentPosition: a change of 0 or 1 gives 1, a
	/// change of 4 gives about 3.14, and 8 or more gives 6. Downward forward jumps are further
	/// scaled by the curve set's multiplier. The start uses startIndex but currentPosition's
	/// height; startHeight only picks the downward case. Calls with zeros are used just to read
	/// endRotation, the target tile's rotation.
	/// </summary>
	BallParams CalculateParams(BallActionType action, int startIndex, int startHeight, int targetHeight) {
		BallParams ballParams = new BallParams();
		ballParams.currentAction = action;
		ballParams.curveMultiplier = Mathf.Lerp(1f, 6f, Mathf.InverseLerp(1f, 8f, Mathf.Abs(currentPosition.height - targetHeight)));
		if (action == BallActionType.JumpForward && targetHeight < startHeight) {
			ballParams.curveMultiplier *= curves.jumpForwardDownMultiplier;
		}

		Level.WorldCoords coords = GameController.Instance.levelController.level.GetWorldCoordsForPosition(new Position(startIndex, currentPosition.height, 0));
		ballParams.startCoords = coords.position;
		ballParams.startRotation = coords.rotation;

		coords = GameController.Instance.levelController.level.GetWorldCoordsForPosition(new Position(nextPosition.index, nextPosition.height, 0));
		ballParams.endCoords = coords.position;
		ballParams.endRotation = coords.rotation;

		return ballParams;
	}

	/// <summary>
	/// The first queued kill wins: a call for a different index while one is pending is ignored,
	/// including one that would clear it.
	/// </summary>
	public void SetWillBeKilled(bool willBeKilled, int killAtIndex, float killAtT = 0f) {
		if (this.willBeKilled && this.killAtIndex != killAtIndex) {
			//Already has a when and where to get killed
			//This occurs during double strum beats
			return;
		}
		this.willBeKilled = willBeKilled;
		this.killAtIndex = killAtIndex;
		this.killAtT = killAtT;
	}

	/// <summary>
	/// Commits the target of the last Action so the next CalculateParams starts from it.
	/// </summary>
	public void Increment() {
		currentPosition.index = nextPosition.index;
		currentPosition.height = nextPosition.height;
	}

	private void PickUpNow() {
		GameController.Instance.PickUp(willPickUp);
		willPickUp = null;
	}

	/// <summary>
	/// A still-pending pickup is fired immediately rather than dropped when a new one is queued.
	/// </summary>
	public void SetWillPickUp(TileData tileData, float pickupAtT = 0f) {
		if (willPickUp != null) {
			//Already has a TileData, which is never picked up
			PickUpNow();
		}

		willPickUp = tileData;
		this.pickupAtT = pickupAtT;
	}

	private void CheckpointNow() {
		GameController.Instance.SaveCheckpoint(willCheckpoint);
		willCheckpoint = null;
	}

	/// <summary>
	/// Flushes any pending checkpoint before queueing the new one, as SetWillPickUp does.
	/// </summary>
	public void SetWillCheckpoint(TileData tileData, float checkpointAtT = 0f) {
		if (willCheckpoint != null) {
			//Already has a TileData, whose checkpoint is never saved otherwise
			CheckpointNow();
		}

		willCheckpoint = tileData;
		this.checkpointAtT = checkpointAtT;
	}

	public void StartPlaying() {
		Logger.Log("StartPlaying");
		ResetAnimation();
	}

	public void ResetAnimation() {
		animator.SetTrigger(stayStillTrigger);
		animator.SetTrigger(idleTrigger);
		Logger.Log("ResetAnimation");
	}

	private bool dead = false;
	/// <summary>
	/// dead makes this run once; stopping Intro keeps it from regrowing or re-enabling the ball
	/// while Death takes it apart.
	/// </summary>
	public void Kill() {
		if (!dead) {
			dead = true;
			if (coroutine != null) {
				StopCoroutine(coroutine);
			}
			StartCoroutine(Death());
		}
	}

	public void Finish() {
		transform.localScale = Vector3.one;
		animator.enabled = false;
	}

	private bool psTriggered = false;

	private float timer;
    private float timerAcc;
    private const string inGame = "inGame";
    private const string appearTrigger = "appearT";
    private const string rotateTrigger = "rotate";
    private const string stayStillTrigger = "stayStill";
    private const string idleTrigger = "idle";
    /// <summary>
    /// Jumps to Intro's end state. It stops both coroutines, snaps Base to the tile rotation if a
    /// turn had started, and shows accessories at unit scale and the body at origScale. It then
    /// turns movement, splash and animator back on. Clearing the lists keeps a later Outro or Death
    /// from finding stale entries.
    /// </summary>
    public void SkipIntro() {
		skipIntro = true;
		if (coroutine != null) {
			StopCoroutine(coroutine);
		}
		if (turnCoroutine != null) {
			StopCoroutine(turnCoroutine);
			Base.transform.rotation = CalculateParams(BallActionType.Step, 0, 0, 0).endRotation;
		}
		GameController.Instance.cameraController.CameraLerpPos(GameController.Instance.cameraController.cameraOffset, GameController.Instance.cameraController.ballPosOffset, 5);

		for (int i = 0; i < moveACC.accessoriesList.Count; i++) {
			if (moveACC.accessoriesList[i].instancedObject != null) moveACC.accessoriesList[i].instancedObject.transform.localScale = Vector3.one;
		}
		Base.transform.localScale = origScale;
		ballMove = true;
		if (blobPS != null) blobPS.Play();
		objToSuckIn.Clear();
		origScales.Clear();
		animator.enabled = true;

		transform.rotation = CalculateParams(BallActionType.Step, 0, 0, 0).endRotation;
	}
	/// <summary>
	/// Grows the body, reveals the four spot accessories one at a time in random order, then turns
	/// from the camera back to the track before handing control back. Each grow lasts as long as
	/// the scale curve's last key time. With a last key at 2, timer reaches 1 after 2 seconds and
	/// the curve is sampled up to time 0.5. The first loop continues from the timer field's current
	/// value.
	/// </summary>
	public IEnumerator Intro() {
		if (moveACC.handLeftSpot.instancedObject != null) {
			objToSuckIn.Add(moveACC.handLeftSpot.instancedObject.transform);
			origScales.Add(moveACC.handLeftSpot.instancedObject.transform.localScale);
		}
		if (moveACC.handRightSpot.instancedObject != null) {
			objToSuckIn.Add(moveACC.handRightSpot.instancedObject.transform);
			origScales.Add(moveACC.handRightSpot.instancedObject.transform.localScale);
		}
		if (moveACC.headSpot.instancedObject != null) {
			objToSuckIn.Add(moveACC.headSpot.instancedObject.transform);
			origScales.Add(moveACC.headSpot.instancedObject.transform.localScale);
		}
		if (moveACC.faceSpot.instancedObject != null) {
			objToSuckIn.Add(moveACC.faceSpot.instancedObject.transform);
			origScales.Add(moveACC.faceSpot.instancedObject.transform.localScale);
		}
		NullAccScale();

		turnCoroutine = StartCoroutine(ITurnToCamera(2));
		ballMove = false;
		bool finish = false;
		float speed = scaleCurve.keys[scaleCurve.keys.Length - 1].time;
		while (!finish) {
			timer += Time.deltaTime / speed;
			if (timer >= 1f) {
				finish = true;
			}
			float t = scaleCurve.Evaluate(timer / speed);
			// Lerping from the current scale each frame makes the body approach origScale at a
			// rate set by the curve value.
			Base.transform.localScale = Vector3.Lerp(Base.transform.localScale, origScale, t);
			yield return null;
		}
		if (objToSuckIn.Count > 0) {
			int r = UnityEngine.Random.Range(0, objToSuckIn.Count);
			bool counting = false;
			while (!counting) {
				r = UnityEngine.Random.Range(0, objToSuckIn.Count);
				timer = 0;
				finish = false;
				while (!finish) {
					timer += Time.deltaTime / speed;
					if (timer >= 1f) {
						finish = true;
					}
					float t = scaleCurve.Evaluate(timer / speed);
					// Each accessory grows from unit scale toward its stored scale, multiplied by
					// the curve value.
					objToSuckIn[r].transform.localScale = Vector3.Lerp(Vector3.one, origScales[r], timer);
					objToSuckIn[r].transform.localScale *= t;
					yield return null;
				}
				// Removing the same index from both lists keeps them aligned for the next random
				// pick.
				objToSuckIn.Remove(objToSuckIn[r]);
				origScales.RemoveAt(r);
				if (objToSuckIn.Count <= 0) counting = true;
				yield return null;
			}
		}

		GameController.Instance.cameraController.CameraLerpPos(GameController.Instance.cameraController.cameraOffset, GameController.Instance.cameraController.ballPosOffset, 10);
		// Waits for the turn back to the track to finish before enabling movement.
		yield return StartCoroutine(ITurnToCamera(3, false));

		if (blobPS != null) {
			blobPS.Play();
		}
		ballMove = true;
		this.transform.rotation = CalculateParams(BallActionType.Step, 0, 0, 0).endRotation;
		animator.enabled = true;
	}

	/// <summary>
	/// Shrinks the accessories and body into the end machine's spawn point while spinning, then
	/// sends the machine out and disables this component. The spin runs 3 seconds before the first
	/// accessory moves. Each piece, then the body, takes one second, with the position and scale
	/// curves sampled by elapsed time and lerped from the current values.
	/// </summary>
	public IEnumerator Outro() {
		ballMove = false;
		if (blobPS != null) blobPS.Stop();
		animator.enabled = false;
		if (moveACC.handLeftSpot.instancedObject != null) {
			objToSuckIn.Add(moveACC.handLeftSpot.instancedObject.transform);
			origScales.Add(moveACC.handLeftSpot.instancedObject.transform.localScale);
		}
		if (moveACC.handRightSpot.instancedObject != null) {
			objToSuckIn.Add(moveACC.handRightSpot.instancedObject.transform);
			origScales.Add(moveACC.handRightSpot.instancedObject.transform.localScale);
		}
		if (moveACC.headSpot.instancedObject != null) {
			objToSuckIn.Add(moveACC.headSpot.instancedObject.transform);
			origScales.Add(moveACC.headSpot.instancedObject.transform.localScale);
		}
		if (moveACC.faceSpot.instancedObject != null) {
			objToSuckIn.Add(moveACC.faceSpot.instancedObject.transform);
			origScales.Add(moveACC.faceSpot.instancedObject.transform.localScale);
		}
		StartCoroutine(OutroRotation());
		yield return new WaitForSeconds(3);
		bool finish = false;
		if (objToSuckIn.Count > 0) {
			bool counting = false;
			while (!counting) {
				int r = UnityEngine.Random.Range(0, objToSuckIn.Count);
				timer = 0;
				finish = false;
				while (!finish) {
					timer += Time.deltaTime;
					if (timer >= 1f) {
						finish = true;
					}
					float t = positionCurve.Evaluate(timer);
					objToSuckIn[r].transform.position = Vector3.Lerp(objToSuckIn[r].transform.position, GameController.Instance.startMachine.endMachineSpawnPoint, t);
					float t2 = scaleCurveOutro.Evaluate(timer);
					objToSuckIn[r].transform.localScale = Vector3.Lerp(objToSuckIn[r].transform.localScale, Vector3.zero, t2);
					yield return null;
				}
				objToSuckIn.Remove(objToSuckIn[r]);
				if (objToSuckIn.Count <= 0) counting = true;
				yield return null;
			}
		}
		timer = 0;
		finish = false;
		while (!finish) {
			timer += Time.deltaTime;
			if (timer >= 1f) {
				finish = true;
			}
			float t = positionCurve.Evaluate(timer);
			Base.transform.position = Vector3.Lerp(Base.transform.position, GameController.Instance.startMachine.endMachineSpawnPoint, t);
			float t2 = scaleCurveOutro.Evaluate(timer);
			Base.transform.localScale = Vector3.Lerp(Base.transform.localScale, Vector3.zero, t2);
			yield return null;
		}
		ballMove = true;
		yield return new WaitForSeconds(1);
		GameController.Instance.startMachine.EndMachine.GoOutEmpty();
		enabled = false;
	}

	/// <summary>
	/// Spins Base about its up axis for 10 seconds, starting at 20 degrees per second and gaining
	/// 500 each second, so after 1 second it turns at 520.
	/// </summary>
	IEnumerator OutroRotation() {
		float timer = 10;
		float speed = 20;
		while (timer > 0) {
			timer -= Time.deltaTime;
			speed += Time.deltaTime * 500;
			Base.Rotate(Vector3.up * Time.deltaTime * speed);
			yield return null;
		}
	}

	/// <summary>
	/// Each accessory and the body fly off at once through BlowAcc; the component is disabled after
	/// 5 seconds, stopping Update.
	/// </summary>
	IEnumerator Death() {
		ballMove = false;
		if (blobPS != null) blobPS.Stop();
		moveACC.move = false;
		animator.enabled = false;
		if (moveACC.handLeftSpot.instancedObject != null) {
			objToSuckIn.Add(moveACC.handLeftSpot.instancedObject.transform);
		}
		if (moveACC.handRightSpot.instancedObject != null) {
			objToSuckIn.Add(moveACC.handRightSpot.instancedObject.transform);
		}
		if (moveACC.headSpot.instancedObject != null) {
			objToSuckIn.Add(moveACC.headSpot.instancedObject.transform);
		}
		if (moveACC.faceSpot.instancedObject != null) {
			objToSuckIn.Add(moveACC.faceSpot.instancedObject.transform);
		}
		objToSuckIn.Add(Base);
		for (int i = 0; i < objToSuckIn.Count; i++) {
			StartCoroutine(BlowAcc(objToSuckIn[i]));
		}
		yield return new WaitForSeconds(5);
		enabled = false;
	}

	/// <summary>
	/// The target is a random point within 0.5 units of a spot 1.5 units in front of the camera.
	/// The piece travels there from the ball's position over a third of a second. A splash parented
	/// to the camera and facing it then replaces it.
	/// </summary>
	IEnumerator BlowAcc(Transform acc) {
		Vector3 pos = UnityEngine.Random.onUnitSphere * 0.5f + (GameController.Instance.cameraController.gameCamera.transform.forward * 1.5f + GameController.Instance.cameraController.gameCamera.transform.position);
		float timer = 0;
		while (timer < 1) {
			timer += Time.deltaTime * 3;
			acc.position = Vector3.Lerp(transform.position, pos, timer);
			yield return null;
		}
		GameObject ps = Instantiate(splashCamPs, acc.position, Quaternion.identity, GameController.Instance.cameraController.gameCamera.transform);
		ps.transform.LookAt(GameController.Instance.cameraController.gameCamera.transform);
		ps.GetComponent<ParticleSystem>().Play();
		acc.gameObject.SetActive(false);
	}
}
