/*
 * Picks which sound, and at what pitch, a character plays for a ball action, from tables of
 * CharacterSounds set in the inspector. GetSoundType first rewrites the action through the
 * equivalence map built in Awake. It then looks up the character's entry, falling back to the Blob
 * entry when the character has none or an empty one. Jump sounds step through ordered lists using
 * static cursors shared by every instance, so a sequence carries over between calls until
 * OnEnable, a spring action or a gap in beats resets it. CharacterSounds does the filtering,
 * flattening or grouping each matching CharacterSound's array by action and play mode.
 */
using System.Collections.Generic; 
using UnityEngine;

public class CharacterSoundsManager : MonoBehaviour
{
    public CharacterSounds[] characterSoundsList;
	public EquivalentActionType[] equivalentActionTypes;
    
	/// <summary>
	/// Static cursors into the jump-up and jump-forward sound and pitch lists; being static, every
	/// manager instance shares and advances the same sequence.
	/// </summary>
	private static int jumpUpIndex = 0;
	private static int jumpUpPitchIndex = 0;
	private static int jumpUpGroupID = 0;
	private static int jumpForwardIndex = 0;
	private static int jumpForwardPitchIndex = 0;
	/// <summary>
	/// Beat of the last jump-up or jump-forward; -1 means none yet, so a first jump-up on any beat
	/// above 0 starts a new group.
	/// </summary>
	private static int oldJumpBeatIndex = -1;
	
	private Dictionary<BallActionType, BallActionType> equivalentActionType;

	private void Awake()
	{
		// Maps an action to the one whose sounds it borrows; Dictionary.Add throws if two entries
		// share an actionType.
		this.equivalentActionType = new Dictionary<BallActionType, BallActionType>();
		foreach (var equivalentAction in equivalentActionTypes)
		{
			this.equivalentActionType.Add(equivalentAction.actionType, equivalentAction.equivalentType);
		}
	}
	
	private void OnEnable()
	{
		// Restarts the jump-forward sequence, the jump history and the group choice; the jump-up
		// cursors are cleared only by ResetJumpUpIndex.
		jumpForwardIndex = 0;
		jumpForwardPitchIndex = 0;
		oldJumpBeatIndex = -1;
		jumpUpGroupID = 0;
	}
	
	public List<SoundType> GetAllSoundForCharacter(CharacterId characterId)
	{
		// Returns every sound of the resolved entry, which is the Blob entry when the character
		// has none, as a new list; the list is empty when no entry at all is found.
		List<SoundType> resultList = new List<SoundType>();
		CharacterSounds characterSounds = GetSoundsEntryForCharacter(characterId);
		if (characterSounds != null)
			resultList.AddRange(characterSounds.GetAll());

		
		return resultList;
	}
	
	/// <summary>
	/// Resolves the sound for one action and writes its pitch; actions with no case below return
	/// null and leave pitch at 4, and so does Step.
	/// </summary>
	public SoundType? GetSoundType(CharacterId characterId, BallAction action, out float pitch, SoundPlayMode playMode = SoundPlayMode.Normal)
	{
		BallActionType originalActionEvent = action.action;
		SoundType? result = null;
		// An equivalent action is handled by recursing with the action field replaced, so the
		// mapped action's case and cursors apply.
		if (equivalentActionType.TryGetValue(originalActionEvent, out var equivalentActionEvent))
		{
			var replacedAction = action;
			replacedAction.action = equivalentActionType[originalActionEvent];
			return GetSoundType(characterId, replacedAction, out pitch, playMode);
		}
		
		var characterSounds = GetSoundsEntryForCharacter(characterId);
		pitch = 4f;
		switch (originalActionEvent)
		{
			case BallActionType.Step:
				// A step on the beat that last had a jump returns early with no sound.
				if (oldJumpBeatIndex == action.beatIndex)
					return null;
				break;
			case BallActionType.SpringNext:
			case BallActionType.SpringNow:
				var normalSpringNowList = characterSounds.GetAllForAction(originalActionEvent, playMode);
				// Random.Range with ints excludes the upper bound, so this is a valid index into
				// the list; the pitch at the same index is used when there is one, else the first
				// pitch.
				var normalSpringNowRnd = Random.Range(0, normalSpringNowList.Count);
				if (characterSounds.IsApplyPitchList(originalActionEvent, normalSpringNowRnd))
				{
					var springPitchList = characterSounds.GetAllPitchForAction(originalActionEvent, playMode);
					if (springPitchList.Count > normalSpringNowRnd)
						pitch = springPitchList[normalSpringNowRnd];
					else
						pitch = springPitchList[0];
				}
				
				result = normalSpringNowList[normalSpringNowRnd];
				
				// A spring breaks the jump-up run, so the next jump-up starts again from its first
				// sound and pitch.
				ResetJumpUpIndex();

				break;
			case BallActionType.JumpUp:
				var jumpUpGroups = characterSounds.GetAllGroupForAction(originalActionEvent);
				// A new run with a random group starts when more than one beat has passed since
				// the last jump: with the last jump on beat 5, a jump-up on beat 6 continues the
				// run and one on beat 7 starts a new one.
				if (oldJumpBeatIndex + 1 < action.beatIndex)
				{
					jumpUpGroupID = Random.Range(0, jumpUpGroups.Count);
					ResetJumpUpIndex();
				}
				
				oldJumpBeatIndex = action.beatIndex;
				
				// IsApplyPitchList counts over all JumpUp sounds as one flat list, while
				// jumpUpIndex counts within the chosen group.
				if (characterSounds.IsApplyPitchList(originalActionEvent, jumpUpIndex))
					pitch = GetPitchValue(originalActionEvent, playMode, characterSounds.GetAllPitchForAction(originalActionEvent, playMode), ref jumpUpPitchIndex);
				
				if (jumpUpGroups.Count > jumpUpGroupID)
					result = this.GetJumpSound(originalActionEvent, playMode, jumpUpGroups[jumpUpGroupID], ref jumpUpIndex);
				else //Ha nincs hang a csoporthoz, akkor betöltjük a táltos szimpla hangjait.
					result = this.GetJumpSound(originalActionEvent, playMode, this.GetSoundsEntryForCharacter(CharacterId.Blob).GetAllGroupForAction(originalActionEvent)[jumpUpGroupID], ref jumpUpIndex);
				break;
			case BallActionType.JumpForward:
				oldJumpBeatIndex = action.beatIndex;
				
				var jumpForwardSounds = characterSounds.GetAllForAction(originalActionEvent, playMode);
				var jumpForwardPitches = characterSounds.GetAllPitchForAction(originalActionEvent, playMode);
				
				// count is one less than the longer of the two lists, and either cursor reaching
				// it restarts both: with three sounds and two applied pitches count is 2, so
				// successive calls use indices 0, 1, then 0 again.
				var count = Mathf.Max(jumpForwardPitches.Count, jumpForwardSounds.Count);
				count--;

				if (count <= jumpForwardPitchIndex || count <= jumpForwardIndex)
					this.ResetJumpForwardIndex();

				if (characterSounds.IsApplyPitchList(originalActionEvent, jumpForwardIndex))
					pitch = GetPitchValue(originalActionEvent, playMode, jumpForwardPitches, ref jumpForwardPitchIndex);
				
				if (jumpForwardSounds.Count > 0)
					result = this.GetJumpSound(originalActionEvent, playMode, jumpForwardSounds, ref jumpForwardIndex);
				else //Ha nincs hang a csoporthoz, akkor betöltjük a táltos szimpla hangjait.
					result = this.GetJumpSound(originalActionEvent, playMode, this.GetSoundsEntryForCharacter(CharacterId.Blob).GetAllForAction(originalActionEvent, playMode), ref jumpForwardIndex);
				break;
			case BallActionType.Appear:
				// Appear reuses the character's first JumpForward pitch, or 1 when it has none,
				// with a fixed reveal sound.
				var pitchList = characterSounds.GetAllPitchForAction(BallActionType.JumpForward, playMode);
				pitch = pitchList.Count > 0 ? pitchList[0] : 1f;
				result = SoundType.Game_Blob_Reveal;
				break;
		}

		return result;
	}

	private void ResetJumpForwardIndex()
	{
		jumpForwardIndex = 0;
		jumpForwardPitchIndex = 0;
	}
	
	private void ResetJumpUpIndex()
	{
		jumpUpIndex = 0;
		jumpUpPitchIndex = 0;
	}

	/// <summary>
	/// In Normal mode returns the sound at the cursor, clamped to the last one, and advances the
	/// cursor only while another sound remains, so a long run repeats the last sound; Random mode
	/// ignores the cursor, and any other mode returns null.
	/// </summary>
	private SoundType? GetJumpSound(BallActionType actionType, SoundPlayMode playMode, List<SoundType> sounds, ref int jumpIndex)
	{
		SoundType? result = null;
		switch (playMode)
		{
			case SoundPlayMode.Normal:
				if (jumpIndex >= sounds.Count)
					jumpIndex = sounds.Count - 1;

				result = sounds[jumpIndex];
				if (jumpIndex + 1 < sounds.Count)
					jumpIndex++;
			
	
				break;
			case SoundPlayMode.Random:
				result = sounds[Random.Range(0, sounds.Count)];
				break;
		}

		return result;
	}

	/// <summary>
	/// Like GetJumpSound but always advances the cursor and clamps it back on the next call: with
	/// two pitches, calls return the first, the second, then the second again. Random mode picks
	/// any pitch; other modes give 0.
	/// </summary>
	private float GetPitchValue(BallActionType actionType, SoundPlayMode playMode, List<float> pitchList, ref int jumpPitchIndex)
	{
		var result = 0f;

		switch (playMode)
		{
			case SoundPlayMode.Normal:
				if (jumpPitchIndex >= pitchList.Count)
					jumpPitchIndex = pitchList.Count - 1;
				
				result = pitchList[jumpPitchIndex];
				jumpPitchIndex++;
				break;
			case SoundPlayMode.Random:
				result = pitchList[Random.Range(0, pitchList.Count)];
				break;
		}

		return result;
	}

	/// <summary>
	/// Scans the entries, remembering the Blob entry and the requested one; the loop stops early
	/// only on a match found at or after Blob, otherwise it runs on and a later entry with the same
	/// id replaces the earlier match. A missing or empty requested entry logs a warning and yields
	/// the Blob entry, which is null when there is none.
	/// </summary>
	private CharacterSounds GetSoundsEntryForCharacter(CharacterId characterId)
	{
		CharacterSounds blobSoundsEntry = null;
		CharacterSounds selectedSoundEntry = null;
		for (var i=0; i < this.characterSoundsList.Length; i++)
		{
			if (this.characterSoundsList[i].characterID == CharacterId.Blob)
				blobSoundsEntry = this.characterSoundsList[i];

			if (this.characterSoundsList[i].characterID == characterId)
			{
				selectedSoundEntry = this.characterSoundsList[i];
				if (blobSoundsEntry != null)
					break;
			}
		}

		if ( selectedSoundEntry == null || selectedSoundEntry.GetCount() < 1)
		{
			Logger.LogWarning("A következő karakternek nincsenek hangjai: " + characterId);
			return blobSoundsEntry;
		}

		return selectedSoundEntry;
	}
}

[System.Serializable]
public class CharacterSound
{
    /// <summary>
    /// One row of the table: the sounds for an action in one play mode, with optional pitches.
    /// </summary>
    public BallActionType eventType;
    public SoundPlayMode playMode;
    public SoundType[] sound;

    public bool applyPitchList;
    /// <summary>
    /// Unity applies Range to each element of the array in the inspector.
    /// </summary>
    [Range(-3, 3)]
    public float[] pitchList;
}

[System.Serializable]
public class CharacterSounds
{
    public CharacterId characterID;
    public CharacterSound[] characterSoundList;

    /// <summary>
    /// Counts CharacterSound entries, not individual sounds.
    /// </summary>
    public int GetCount()
    {
        return characterSoundList.Length;
    }

    /// <summary>
    /// Flattens every entry's sounds in table order, whatever their action or play mode; a null
    /// entry table yields an empty list.
    /// </summary>
    public List<SoundType> GetAll()
    {
        var resultList = new List<SoundType>();
        if (characterSoundList == null)
            return resultList;

        for (var i = 0; i < characterSoundList.Length; i++)
        {
            for (var j = 0; j < characterSoundList[i].sound.Length; j++)
            {
                var sound = characterSoundList[i].sound[j];
                resultList.Add(sound);
            }
        }
		return resultList;
	}
	
	/// <summary>
	/// Flattens, in table order, the sounds of entries matching both the action and the play mode;
	/// entries with no sounds add nothing.
	/// </summary>
	public List<SoundType> GetAllForAction(BallActionType action, SoundPlayMode playMode)
	{
		var resultList = new List<SoundType>();

        for (int i = 0; i < characterSoundList.Length; i++)
        {
	        for (var j = 0; j < characterSoundList[i].sound.Length; j++)
	        {
		        if (characterSoundList[i].eventType == action && characterSoundList[i].playMode == playMode)
		        {
			        var sound = characterSoundList[i].sound[j];
			        resultList.Add(sound);
		        }
	        }
        }

		return resultList;
	}
	
	/// <summary>
	/// Builds one group per entry with this action, whatever its play mode, skipping entries with
	/// no sounds, so a group index is a position among the non-empty matching entries.
	/// </summary>
	public List<List<SoundType>> GetAllGroupForAction(BallActionType action)
	{
		var resultList = new List<List<SoundType>>();

        for (var i=0; i < characterSoundList.Length; i++)
        {
	        var groupList = new List<SoundType>();
	        for (var j = 0; j < characterSoundList[i].sound.Length; j++)
	        {
		        if (characterSoundList[i].eventType == action)
		        {
			        var sound = characterSoundList[i].sound[j];
			        groupList.Add(sound);
		        }
	        }
	        
	        if (groupList.Count > 0)
				resultList.Add(groupList);
        }

		return resultList;
	}
	
	/// <summary>
	/// Pitch counterpart of GetAllForAction: all pitches of entries matching the action and play
	/// mode, in table order.
	/// </summary>
	public List<float> GetAllPitchForAction(BallActionType action, SoundPlayMode playMode)
	{
		var resultList = new List<float>();

        for (int i = 0; i < characterSoundList.Length; i++)
        {
	        for (var j = 0; j < characterSoundList[i].pitchList.Length; j++)
	        {
		        if (characterSoundList[i].eventType == action && characterSoundList[i].playMode == playMode)
		        {
			        var pitch = characterSoundList[i].pitchList[j];
			        resultList.Add(pitch);
		        }
	        }
        }

		return resultList;
	}
	
	/// <summary>
	/// Pitch counterpart of GetAllGroupForAction: one list per entry with this action and at least
	/// one pitch, play mode ignored.
	/// </summary>
	public List<List<float>> GetAllPitchGroupForAction(BallActionType action)
	{
		var resultList = new List<List<float>>();

        for (var i=0; i < characterSoundList.Length; i++)
        {
	        var groupList = new List<float>();
	        for (var j = 0; j < characterSoundList[i].pitchList.Length; j++)
	        {
		        if (characterSoundList[i].eventType == action)
		        {
			        var pitch = characterSoundList[i].pitchList[j];
					groupList.Add(pitch);
		        }
	        }
	        
	        if (groupList.Count > 0)
		        resultList.Add(groupList);
        }

		return resultList;
	}

	/// <summary>
	/// Treats the sounds of all entries with this action, in any play mode, as one flat list and
	/// returns the applyPitchList flag of the entry that holds the index; sumIndex is the flat
	/// position of the current entry's first sound. With entries of 2 and 3 sounds, index 1 reads
	/// the first entry and index 4 the second; an index past them all gives false.
	/// </summary>
	public bool IsApplyPitchList(BallActionType action, int index = 0)
	{
		var sumIndex = 0;
		for (var i=0; i < characterSoundList.Length; i++)
		{
			if (characterSoundList[i].eventType == action)
			{
				if (sumIndex <= index &&  sumIndex + characterSoundList[i].sound.Length >= index)
				{
					return characterSoundList[i].applyPitchList;
				}
				else
					sumIndex += characterSoundList[i].sound.Length;
			}
		}

		return false;
	}
}

[System.Serializable]
public class EquivalentActionType
{
	/// <summary>
	/// Pair read by Awake: actionType is answered with the sounds of equivalentType.
	/// </summary>
	public BallActionType actionType;
	public BallActionType equivalentType;
}
