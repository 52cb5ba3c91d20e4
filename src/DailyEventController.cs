/*
 * Tracks the daily reset in local clock time, where a day starts at hourWhenDayChange o'clock. It
 * formats the time left until the next reset and counts whole days since a stored timestamp.
 * Setting debugAlwaysTomorrow forces the day count to 1.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DailyEventController : MonoBehaviour
{
	public static int hourWhenDayChange=0;
	public static bool debugAlwaysTomorrow = false;
    private static DailyEventController instance;
    /// <summary>
    /// Clones the "Daily Event Controller" resource when no instance is found in the scene.
    /// </summary>
    public static DailyEventController Instance
    {
      get
      {
        if (instance == null) {
  				instance = FindObjectOfType<DailyEventController> ();
  			}
        if (instance == null)
        {
          instance = Resources.Load<DailyEventController>("Daily Event Controller");
          instance = Instantiate(instance);
        }
        return instance;
      }
    }

    private static DateTime Now
    {
        get
        {
            return DateTime.Now;
        }
    }

    void Awake()
    {
        if (instance == null) {
            instance = this;
        }
    }

    // Use this for initialization
    void Start()
    {
    }


    /// <summary>
    /// Targets the reset hour on tomorrow's date. With hourWhenDayChange 0 and the clock at
    /// 22:15:30, the span is 1:44:30 and the result is "01:44:30".
    /// </summary>
    public string GetNextDayFormattedCountown()
    {
        var now = Now;
        var next = new DateTime(now.Year, now.Month, now.Day, hourWhenDayChange, 0, 0).AddDays(1);

        var diff = next - now;

        return String.Format("{0:D2}:{1:D2}:{2:D2}", diff.Hours, diff.Minutes, diff.Seconds);
    }

    /// <summary>
    /// previousTime is a DateTime.ToBinary value. Counting starts at the reset hour on that
    /// timestamp's date, and TimeSpan.Days truncates, so with reset hour 0, a timestamp from late
    /// yesterday and a clock at 00:10 today give 1.
    /// </summary>
    public static int DaysSincePreviousTime(long previousTime)
    {
		if ( debugAlwaysTomorrow ) {
			return 1;
		}

        var prev = DateTime.FromBinary(previousTime);
        var start = new DateTime(prev.Year, prev.Month, prev.Day, hourWhenDayChange, 0, 0);


        TimeSpan dateDiff = Now - start;

        return dateDiff.Days;
    }


    /// <summary>
    /// Rewrites the text every frame and never finishes, so the caller must stop the coroutine or
    /// destroy its owner.
    /// </summary>
    public IEnumerator CountDownCoroutine(Text t)
    {
        while (true)
        {
            t.text = DailyEventController.Instance.GetNextDayFormattedCountown();
            yield return null;
        }
    }
}
