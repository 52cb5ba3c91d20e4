/*
 * Shows the current frame rate and the lowest rate seen in roughly the last second on two UI
 * texts, each coloured red below 30, yellow below 60 and green otherwise.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FpsCounter2 : MonoBehaviour
{
    public Text fpsText;
    public Text minText;
    private float updateInterval = 1.0f;
 
    private float timeLeft;
    private float minFps;

    void Start()
    {
        timeLeft = updateInterval;
        minFps = 120;
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        float fps = 1.0f / deltaTime;
        
        UpdateText("FPS:", fps, fpsText);
        if (fps < minFps) minFps = fps;
        UpdateText("min:", minFps, minText);
        
        timeLeft -= deltaTime;

        // Once a second the minimum restarts from the current frame's rate instead of 120, so an
        // old dip stops showing.
        if (timeLeft <= 0.0f)
        {
            minFps = fps;
            timeLeft = updateInterval;
        }
    }

    private void UpdateText(string prefix, float fps, Text text)
    {
        text.text = String.Format("{0} {1:F2}", prefix, fps);
        
        if (fps < 30) text.color = Color.red;
        else if (fps < 60) text.color = Color.yellow;
        else text.color = Color.green;
    }
}
