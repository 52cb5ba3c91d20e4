/*
 * Maps each ball action to an animation curve set in the inspector. Awake copies the entries into
 * a dictionary, and when an action is listed twice the first curve wins. GetCurve returns null for
 * an action with no entry, and for every action before Awake has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallCurves : MonoBehaviour
{
    [System.Serializable]
    public struct Entry
    {
        public BallActionType action;
        public AnimationCurve curve;
    }

    public Entry[] entries;

    public AnimationCurve boingScaleCurve;

    public float jumpForwardDownMultiplier = 1.23f;

    private Dictionary<BallActionType, AnimationCurve> curveDictionary = new Dictionary<BallActionType, AnimationCurve>();

    private void Awake()
    {
        PopulateDictionary();
    }

    private void PopulateDictionary()
    {
        for (int i = 0; i < entries.Length; ++i)
        {
            if (curveDictionary.ContainsKey(entries[i].action) == false)
            {
                curveDictionary.Add(entries[i].action, entries[i].curve);
            }
        }
    }

    public AnimationCurve GetCurve(BallActionType action)
    {
        AnimationCurve curve = null;
        curveDictionary.TryGetValue(action, out curve);
        return curve;
    }
}
