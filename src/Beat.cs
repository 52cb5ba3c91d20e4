/*
 * Serializable pair of a beat's time and index, where the index defaults to -1; ToString prints
 * both.
 */
using UnityEngine;

[System.Serializable]
public class Beat {

    public float time;
    public int index;

    public Beat(float time, int index = -1)
    {
        this.time = time;
        this.index = index;
    }

    public override string ToString()
    {
        return string.Format("Beat[time: {0}, index: {1}]", this.time, this.index);
    }
}
