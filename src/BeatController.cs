/*
 * Drives beat events from elapsed game time. Initialize stores a BeatTimeline and resets both
 * times, and Play records a start time and notifies listeners. While running, each Update measures
 * time since that start and asks the timeline for the closest beat at the previous sample and at
 * the current one. When those beats differ, listeners hear LeavingBeat and then EnteringBeat, and
 * when the current beat's time is crossed they hear Beat. Stop halts updates and notifies
 * listeners. Initialize must come before Play, since Play and Update read the timeline.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeatController : MonoBehaviour
{
    private BeatTimeline timeline;
    private float currentTime;
    private float previousTime;
    /// <summary>
    /// Listeners are called in the order they were added; adding the same one twice makes it
    /// receive every event twice.
    /// </summary>
    private LinkedList<IBeatListener> beatListeners = new LinkedList<IBeatListener>();
    private bool running;
    private float playStartTime;

    private static BeatController instance;

    public BeatTimeline Timeline
    {
        get
        {
            return timeline;
        }
    }

    public static BeatController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<BeatController>();
            }
            return instance;
        }
    }

    public void AddBeatListener(IBeatListener beatListener)
    {
        beatListeners.AddLast(beatListener);
    }

    public void Initialize(BeatTimeline timeline)
    {
        this.timeline = timeline;

        currentTime = 0.0f;
        previousTime = 0.0f;
    }

    public float CurrentTime
    {
        get
        {
            return currentTime;
        }
    }

    public void ClearBeatListener()
    {
        beatListeners.Clear();
    }

    public void Play()
    {
        playStartTime = Time.time;

        currentTime = Time.time - playStartTime;
        // Starting one beat length before zero lets a beat at time zero satisfy previousTime <
        // beatTime on the first Update, so it can be reported as reached.
        previousTime = currentTime - timeline.GetBeatLength();

        running = true;

        PlayEvent(timeline.GetBeatLength());
    }

    public void Stop()
    {
        running = false;
        StopEvent();
    }

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        if(!running)
        {
            return;
        }

        // Time.time is scaled time, so it stops advancing while Time.timeScale is 0 and the beat
        // clock pauses with it.
        currentTime = Time.time - playStartTime;
        UpdateCurrentPosition();

        previousTime = currentTime;
    }

    private void UpdateCurrentPosition()
    {
        int previousBeatIndex = timeline.GetClosestBeatIndex(previousTime);
        int currentBeatIndex = timeline.GetClosestBeatIndex(currentTime);

        float previousBeatTime = timeline.GetBeatTime(previousBeatIndex);
        float currentBeatTime = timeline.GetBeatTime(currentBeatIndex);

        if(previousBeatIndex != currentBeatIndex)
        {
            BeatChange(previousBeatIndex, previousBeatTime, currentBeatIndex, currentBeatTime);
        }

        // Fires only on the frame where current time first passes the beat, e.g. beat at 2.0,
        // previous 1.98, current 2.01.
        if (previousTime < currentBeatTime && currentTime >= currentBeatTime)
        {
            BeatReached(currentBeatIndex, currentBeatTime);
        }

    }

    private void PlayEvent(float beatLength)
    {
        foreach (IBeatListener beatListener in beatListeners)
        {
            beatListener.Play(beatLength);
        }
    }

    private void StopEvent()
    {
        foreach (IBeatListener beatListener in beatListeners)
        {
            beatListener.Stop();
        }
    }

    private void BeatReached(int currentBeatIndex, float currentBeatTime)
    {
        foreach (IBeatListener beatListener in beatListeners)
        {
            beatListener.Beat(currentBeatIndex, currentBeatTime);
        }
    }

    private void BeatChange(int previousBeatIndex, float previousBeatTime, int currentBeatIndex, float currentBeatTime)
    {
        foreach (IBeatListener beatListener in beatListeners)
        {
            beatListener.LeavingBeat(previousBeatIndex, previousBeatTime);
            beatListener.EnteringBeat(currentBeatIndex, currentBeatTime);
        }
    }

}
