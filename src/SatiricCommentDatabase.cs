/*
 * Picks a random localized comment for stage endings and checkpoint continues, and fills tags in
 * it with random numbers. Each Entry names a key prefix and how many numbered variants exist, so a
 * key is the prefix plus a number from 1 to count. Daily-stage comments first pick between the
 * daily and the normal entry, both put into lists by Init during Awake. On first access the
 * instance is found in the scene, or loaded from the Resources prefab and instantiated.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;
using Random = UnityEngine.Random;

public class SatiricCommentDatabase : MonoBehaviour
{
    [Serializable]
	public class Entry
	{
		public string key;        // SMART LOCALIZATION KEY
		/// <summary>
		/// Variants are numbered right after the key; e.g. key "Comment." with count 3 gives
		/// "Comment.1" to "Comment.3".
		/// </summary>
		public int count;         // THERE ARE COUNT NUMBER OF SAME COMMENTS, IMPLEMENTETION IS TO KEEP THE TEXT BOX SMALL, INSTEAD OF DEFINE EVERY SINGLE COMMENT IN ONE TEXT BOX
	}

	public Entry normalStageFinished;
	public Entry dailyStageFinished;
	public Entry diedOnNormalStage;
	public Entry diedOnDailyStage;
	public Entry continueFromCheckpoint;

    /// <summary>
    /// Filled by Init with the daily entry and the normal entry, so each one is chosen with equal
    /// chance.
    /// </summary>
    private List<Entry> dailyStageFinishedPossibleEntryList = new List<Entry>();
	private List<Entry> diedOnDailyStagePossibleEntryList = new List<Entry>();

    [Serializable]
	public class Rng
	{
		/// <summary>
		/// Used as a regular expression pattern by ReplaceTagInString.
		/// </summary>
		public string tag; // SPECIFIC TAG IN COMMENT BODY TEXT BOX, EVEN EXTERNAL ONE
		/// <summary>
		/// Replacement numbers run from min to max - 1, since Unity's integer Random.Range excludes
		/// the upper bound.
		/// </summary>
		public int min;
		public int max;
	}

	[Header("TAGS USED IN SATIRIC COMMENTS")]
	public List<Rng> randomTags;


    static SatiricCommentDatabase	m_instance;
    /// <summary>
    /// Instantiating the prefab runs Awake on the copy, which sets m_instance and fills the entry
    /// lists.
    /// </summary>
    public 	static SatiricCommentDatabase Instance
	{
		get 
		{
			if( m_instance == null )
			{
				// Attempt to find existing instance.
				m_instance = FindObjectOfType<SatiricCommentDatabase>();

                
                if ( m_instance == null )
                {
                    // Attempt to load from prefab.
                    m_instance = Resources.Load<SatiricCommentDatabase>("SatiricCommentDatabase");
					
					// Instantiate object
					m_instance = Instantiate(m_instance);
				}
			}
	
			return m_instance;
		}
		set
		{
			m_instance = value;
		}	
	}

	void Awake ()
	{
		// Awake replaces any stored instance, so the last object to awaken becomes Instance.
		m_instance = this;
		Init();
	}

    // SO A BIT OPTIMIZED, BECAUSE THIS IS CALLED MULTIPLE TIMES, INSTANCES AREN'T CREATED 1000S EVERY TIME
	void Init ()
	{
        
        dailyStageFinishedPossibleEntryList.Add(dailyStageFinished);
		dailyStageFinishedPossibleEntryList.Add(normalStageFinished);
        
        diedOnDailyStagePossibleEntryList.Add(diedOnDailyStage);
		diedOnDailyStagePossibleEntryList.Add(diedOnNormalStage);
	}


	public string GetNormalStageComment (bool isFinished)
	{
		string key = "";

		if (isFinished) 
		{
			// Random.Range excludes its upper bound, so count + 1 yields variants 1 through count.
			key = normalStageFinished.key + Random.Range (1, normalStageFinished.count + 1);
		} 
		else 
		{
			key = diedOnNormalStage.key + Random.Range (1, diedOnNormalStage.count + 1);
		}

		string text = LanguageManager.Instance.GetTextValue (key).ToUpper();
		foreach (Rng rng in randomTags) 
		{
			text = ReplaceTagInString (text, rng.tag, rng.min, rng.max);
		}
		return text;
	}

    public string GetDailyStageComment (bool isFinished)
	{

        string key = "";
        int entryIndex = 0;

        if (isFinished) 
		{
            // Picks the entry first, then a variant within it.
            entryIndex = Random.Range ( 0, dailyStageFinishedPossibleEntryList.Count );
            key = dailyStageFinishedPossibleEntryList[entryIndex].key + Random.Range (1, dailyStageFinishedPossibleEntryList[entryIndex].count + 1);
		} 
		else 
		{
			entryIndex = Random.Range ( 0, diedOnDailyStagePossibleEntryList.Count );
            key = diedOnDailyStagePossibleEntryList[entryIndex].key + Random.Range (1, diedOnDailyStagePossibleEntryList[entryIndex].count + 1);
		}

        string text = LanguageManager.Instance.GetTextValue (key).ToUpper();
		foreach (Rng rng in randomTags) 
		{
			text = ReplaceTagInString (text, rng.tag, rng.min, rng.max);
		}
		return text;
	}


    public string GetContinueFromCheckpointComment ()
	{
		string key = "";

        key = continueFromCheckpoint.key + Random.Range (1, continueFromCheckpoint.count + 1);

		string text = LanguageManager.Instance.GetTextValue (key).ToUpper();
		foreach (Rng rng in randomTags) 
		{
			text = ReplaceTagInString (text, rng.tag, rng.min, rng.max);
		}
		return text;
	}

	
	public string ReplaceTagInString (string text, string tag, int min, int max)
	{
		// Every match of the tag pattern gets the same random number, drawn once per call.
		return Regex.Replace (text, tag, Random.Range (min, max).ToString() );
	}
}
