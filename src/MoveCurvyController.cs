/*
 * Sends a set of spline controllers along randomly chosen splines, each at a random speed, so that
 * no two running controllers share a spline. Start hides every controller and waits until all
 * listed splines are initialized. After that, Update counts down a random delay and launches the
 * StartSplineController coroutine when a free controller and a free spline both exist. It also
 * retires controllers that reach the end, which frees their spline and draws a new delay. The
 * isInitaliazeing flag lets only one launch at a time configure a controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Controllers;

public class MoveCurvyController : MonoBehaviour
{
    [Header("Give SplineControllers")]
    public List<SplineController> curvyControllers = new List<SplineController>();
    /// <summary>
    /// Holds only controllers picked from curvyControllers.
    /// </summary>
    List<SplineController> enabledCurvyControllers = new List<SplineController>();

    [Header("Random delay")]
    public Vector2 randomStart = new Vector2(1, 2);
    /// <summary>
    /// Counts down in seconds to the next launch. It is redrawn only when a controller finishes, so
    /// once it runs out a launch is tried on every frame until splines or controllers are used up.
    /// </summary>
    float _randomStart;
    [Header("Random Speed")]
    public Vector2 randomSpeed = new Vector2(1, 2);
    float _randomSpeed;

    [Header("Give CurvySpline")]
    public List<CurvySpline> splines = new List<CurvySpline>();
    /// <summary>
    /// Splines taken by a running or launching controller. A spline is added before the launch
    /// waits for it to initialize.
    /// </summary>
    List<CurvySpline> usedSplines = new List<CurvySpline>();

    bool splineInitalized = false;

    bool isInitaliazeing = false;
    //Result
    SplineController chosenController;
    CurvySpline chosenSpline;

    void Start()
    {
        _randomStart = RandomDelay();
        _randomSpeed = RandomSpeed();

        HideCurvyCntrollers();

        StartCoroutine(WaitForSpline());
    }

    /// <summary>
    /// Waits on each spline in order, so splineInitalized turns true only after all listed splines
    /// report initialized.
    /// </summary>
    IEnumerator WaitForSpline()
    {
        for (int i = 0; i < splines.Count; i++)
        {
            if (!splines[i].IsInitialized)
            {
                yield return new WaitWhile(() => splines[i].IsInitialized == false);
            }
        }
        splineInitalized = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (splineInitalized)
        {
            if (enabledCurvyControllers.Count > 0)
            {
                for (int i = 0; i < enabledCurvyControllers.Count; i++)
                {
                    SplineController sc = enabledCurvyControllers[i];
                    if (sc.RelativePosition >= 1)
                    {
                        sc.Stop();
                        usedSplines.Remove(sc.Spline);
                        HideChild(sc.gameObject, true);
                        _randomStart = RandomDelay();

                        enabledCurvyControllers.Remove(sc);
                    }
                }
            }

            if (_randomStart > 0)
            {
                _randomStart -= Time.deltaTime;
            }
            else
            {
                // Both counts must leave room, because RandomSpline and RandomCurvyController keep
                // drawing until they hit an unused entry.
                if (usedSplines.Count < splines.Count && enabledCurvyControllers.Count < curvyControllers.Count)
                    StartCoroutine(StartSplineController());
            }
        }
    }

    IEnumerator StartSplineController()
    {
        // Waits one frame at a time while another launch is still configuring its controller.
        while (isInitaliazeing)
            yield return null;

        isInitaliazeing = true;

        SplineController cc = RandomCurvyController();
        HideChild(cc.gameObject, false);
        cc.Speed = RandomSpeed();
        cc.Spline = RandomSpline();
        usedSplines.Add(cc.Spline);

        // A newly assigned spline may not be ready yet. The controller is reset to the start and
        // played only once it is.
        if (!cc.Spline.IsInitialized)
        {
            yield return new WaitWhile(() => cc.Spline.IsInitialized == false);
        }
        cc.RelativePosition = 0;

        // The animator is searched on the controller first, then on its children. If none is
        // found, animation is left untouched.
        Animator anim = cc.GetComponent<Animator>();

        if (anim == null)
        {
          anim = cc.GetComponentInChildren<Animator>();
        }
        
        if (anim != null)
        {
            anim.SetFloat("speed", cc.Speed);
        }

        cc.Play();

        enabledCurvyControllers.Add(cc);

        isInitaliazeing = false;
    }

    float RandomDelay()
    {
        return Random.Range(randomStart.x, randomStart.y);
    }

    float RandomSpeed()
    {
        return Random.Range(randomSpeed.x, randomSpeed.y);
    }

    void HideCurvyCntrollers()
    {
        for (int i = 0; i < curvyControllers.Count; i++)
        {
            HideChild(curvyControllers[i].gameObject, true);
        }
    }

    /// <summary>
    /// Draws random indices until one is not running, and stores the pick in chosenController.
    /// </summary>
    SplineController RandomCurvyController()
    {
        bool correct = false;

        while (!correct)
        {
            int r = Random.Range(0, curvyControllers.Count);

            chosenController = curvyControllers[r];

            if (!enabledCurvyControllers.Contains(chosenController))
                correct = true;
        }

        return chosenController;
    }

    CurvySpline RandomSpline()
    {
        bool correct = false;

        while (!correct)
        {
            chosenSpline = splines[Random.Range(0, splines.Count)];

            if (!usedSplines.Contains(chosenSpline))
                correct = true;
        }

        return chosenSpline;
    }

    /// <summary>
    /// Toggles the first child instead of the object itself, so each controller object needs at
    /// least one child.
    /// </summary>
    void HideChild(GameObject parent, bool hide = true)
    {
        if (hide)
            parent.transform.GetChild(0).gameObject.SetActive(false);
        else
            parent.transform.GetChild(0).gameObject.SetActive(true);
    }
}
