/*
 * Turns a tempo into seconds per beat, then maps beat indices to times and snaps a time to its
 * nearest beat.
 */
using UnityEngine;

public class BeatTimeline
{
	public float beatsPerMinute = 100f;

	public BeatTimeline(float beatsPerMinute)
	{
		this.beatsPerMinute = beatsPerMinute;
	}

	public float GetBeatLength()
	{
		return 1f / beatsPerMinute * 60f;
	}

	public float GetBeatTime(int index)
	{
		float beatLength = GetBeatLength();
		return beatLength * index;
	}

	public int GetClosestBeatIndex(double time)
	{
		float beatLength = GetBeatLength();
		// At 100 BPM a beat is 0.6 s, so time 0.95 gives (0.95+0.3)/0.6 = 2.08, truncated to 2.
		return (int)((time + beatLength / 2f) / beatLength);
	}

	public float GetClosestBeatTime(double time)
	{
		return GetClosestBeatIndex(time) * GetBeatLength();
	}

	public Beat GetClosestBeat(double time)
	{
		return new Beat(GetClosestBeatTime(time), GetClosestBeatIndex(time));
	}
}
