/*
 * Connects game, menu and UI events to a NativeSourceManager, deciding which music, sound or
 * recorded voice is loaded and played. Start subscribes to static events and preloads a few
 * sounds. Menu and game setup then reset the player's pools and subscribe further handlers, and
 * Release removes the subscriptions on destroy. Sounds with a matching recorded voice in
 * SaveManager's list are played as that voice through GetEqualsVoice. Voices and character sounds
 * load in coroutines with short waits between loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ALLETOR;
using UnityEngine;

public class AudioEvents : MonoBehaviour
{

    public AudioDatabase audioDatabasePrefab;
    public NativeSourceManager player;
    public CharacterSoundsManager characterSoundsManager;

    [HideInInspector]
    public AudioDatabase audioDatabase;

    // music
    private MusicType menuMusic;
    /// <summary>
    /// The in-game track; GetIngameMusicType reads it, and it is replaced by InitializeGameAudio
    /// and by in-game music selection.
    /// </summary>
    private MusicType ingameEasyMusic = MusicType.Laboratory001;

    // Game Events
    private bool endGame;
    private bool successEndGame;
    private bool laneChange;

    /// <summary>
    /// Set only 0.1 s after the game starts and cleared when it ends, so checkpoint sounds are
    /// ignored outside that window.
    /// </summary>
    private bool gameStarted;

    private MusicSelectPanel musicSelectPanel;

    private VoicemakerPanelController voicemakerPanel;

    /// <summary>
    /// Filled by LoadAllVoice with the recorded voices whose enum name contains "Jump";
    /// OnBallAction draws random voices from it.
    /// </summary>
    private List<VoiceType> jumpVoiceList;


    void Start()
    {
        Initialize();
    }

    void OnDestroy()
    {
        Release();
    }

    /// <summary>
    /// Instantiating the database prefab runs its Awake, which makes it the AudioDatabase instance
    /// used by the lookups below.
    /// </summary>
    private void Initialize()
    {
        if (audioDatabasePrefab != null)
        {
            audioDatabase = Instantiate(audioDatabasePrefab);
            audioDatabase.transform.parent = transform;
        }
        
        player.Initialize(3, NativeAudioType.Sound);
        player.Load(SoundType.Game_StartAnim);
        player.Load(SoundType.Game_EndAnim);
        player.Load(SoundType.Game_Blob_Reveal);
        player.Load(SoundType.Game_Checkpoint);

        if (MenuController.Instance != null) MenuController.Instance.onMenuStarted += OnMenuStarted;
        ResultsPanel.onCoinDoubledAnimation += OnCoinDoubledAnimation;
        CallAudioEvent.OnPlaySound += OnPlaySoundCallAudioEvent;
        CallAudioEvent.OnStopSound += OnStopSoundCallAudioEvent;
        CallAudioEvent.OnPauseSound += OnPauseSoundCallAudioEvent;
    }

    private void OnPauseSoundCallAudioEvent(SoundType sound) { player.Pause(sound); }
    private void OnStopSoundCallAudioEvent(SoundType sound) { player.Stop(sound); }
    /// <summary>
    /// The sound is loaded before playing. Pitch stays at 4, the same fallback value used by
    /// PlaySoundOrVoice and GetEqualsVoice, unless the entry asks for a random pitch. Sounds
    /// without a database entry are loaded but never played.
    /// </summary>
    private void OnPlaySoundCallAudioEvent(SoundType sound, Transform parent)
    {
        player.Load(sound);

        float pitch = 4;

        AudioDatabase.SoundEntry entry = AudioDatabase.Instance.GetAudioData(sound);

        if (entry != null)
        {
            if (entry.randomPitch) pitch = UnityEngine.Random.Range(entry.minMaxPitch.x, entry.minMaxPitch.y);
            player.Play(sound, parent, pitch);
        }
    }

    /// <summary>
    /// Undoes every subscription made in Initialize and InitializeMenuAudio; the voicemaker events
    /// are removed with the music-select handlers because those are what they were bound to.
    /// </summary>
    private void Release()
    {
        if (musicSelectPanel != null)
        {
            musicSelectPanel.OnPlaySample -= OnPlaySample;
            musicSelectPanel.OnStopSample -= OnStopSample;
            musicSelectPanel.onMusicSelectOpened -= OnMusicSelectOpened;
            musicSelectPanel.onMusicSelectClosed -= OnMusicSelectClosed;
        }

        if (voicemakerPanel != null)
        {
            voicemakerPanel.onVoicemakerOpened -= OnMusicSelectOpened;
            voicemakerPanel.onVoicemakerClosed -= OnMusicSelectClosed;
        }

        if (MenuController.Instance != null) MenuController.Instance.onMenuStarted -= OnMenuStarted;
        ResultsPanel.onCoinDoubledAnimation -= OnCoinDoubledAnimation;
        CallAudioEvent.OnPlaySound -= OnPlaySoundCallAudioEvent;
        CallAudioEvent.OnStopSound -= OnStopSoundCallAudioEvent;
        CallAudioEvent.OnPauseSound -= OnPauseSoundCallAudioEvent;
    }

    /// <summary>
    /// Resolves the two UI panels once and hooks their events, then empties every pool before
    /// setting the music and sound pools up again for the menu.
    /// </summary>
    public void InitializeMenuAudio()
    {
        if(musicSelectPanel == null)
        {
            ALLETOR.GuiManager.GuiPanel panel = ALLETOR.GuiManager.GuiPanelManager.Instance.GetLoadedPanelWithId("MusicSelectPanel").panel;

            if (panel != null)
            {
                musicSelectPanel = panel.GetComponent<MusicSelectPanel>();
            }
        }

        if (voicemakerPanel == null)
        {
            ALLETOR.GuiManager.GuiPanel panel = ALLETOR.GuiManager.GuiPanelManager.Instance.GetLoadedPanelWithId("Voicemaker Panel").panel;

            if (panel != null)
            {
                voicemakerPanel = panel.GetComponent<VoicemakerPanelController>();
            }
        }

        if (musicSelectPanel != null)
        {
            musicSelectPanel.OnPlaySample += OnPlaySample;
            musicSelectPanel.OnStopSample += OnStopSample;
            musicSelectPanel.onMusicSelectOpened += OnMusicSelectOpened;
            musicSelectPanel.onMusicSelectClosed += OnMusicSelectClosed;
        }

        if (voicemakerPanel != null)
        {
            voicemakerPanel.onVoicemakerOpened += OnMusicSelectOpened;
            voicemakerPanel.onVoicemakerClosed += OnMusicSelectClosed;
        }

        player.UnloadAll(NativeAudioType.Music);
        player.UnloadAll(NativeAudioType.Sound);
        player.UnloadAll(NativeAudioType.Voice);

        player.Initialize(1, NativeAudioType.Music);
        player.Initialize(3, NativeAudioType.Sound);

        player.StopAllMusic();

        player.Load(MusicType.Menu001, MusicType.Menu002);

        string key = "Audio.MenuMusic";
        // Menu tracks alternate between runs: with nothing stored, Menu001 plays and Menu002 is
        // saved for next time; the run after that plays Menu002 and saves Menu001.
        menuMusic = (MusicType)PlayerPrefs.GetInt(key, (int)MusicType.Menu001);

        player.Play(menuMusic, 1, false);

        PlayerPrefs.SetInt(key, menuMusic == MusicType.Menu001 ? (int)MusicType.Menu002 : (int)MusicType.Menu001);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Game events are subscribed only on the first start, so a restart does not add the same
    /// handlers a second time.
    /// </summary>
    public void InitializeGameAudio(MusicType selectedMusic, bool isRestarted = false)
    {
        if (!isRestarted)
        {
            GameController.Instance.onGameStarted += OnGameStarted;
            GameController.Instance.onCheckpoint += OnCheckpoint;
            GameController.Instance.onGameEnded += OnGameEnded;
            GameController.Instance.onInitialized += OnGameInitialized;
            GameController.Instance.ballController.onBallAction += OnBallAction;
            GameController.Instance.onBallAppeared += OnBallAppeared;
            GameController.Instance.onPickup += OnPickUp;
            GameController.Instance.onMusicSelected += OnChangeIngameMusicType;
        }

        ingameEasyMusic = selectedMusic;
        // Music fades last one beat of the current timeline.
        player.musicFadeTime = BeatController.Instance.Timeline.GetBeatLength();
    }

    /// <summary>
    /// Loads each voice the player has recorded, waiting 0.15 s after each load to spread the work
    /// over time. With reloaded set, the voice pool is emptied first. Voice names containing "Jump"
    /// are also collected into jumpVoiceList.
    /// </summary>
    IEnumerator LoadAllVoice(bool reloaded = false)
    {
        if (reloaded)
            player.UnloadAll(NativeAudioType.Voice);

        player.Initialize(2, NativeAudioType.Voice);

        jumpVoiceList = new List<VoiceType>();

        foreach (VoiceType type in Enum.GetValues(typeof(VoiceType)))
        {
            if (VoiceExists(type))
            {
                if (type.ToString().Contains("Jump"))
                {
                    jumpVoiceList.Add(type);
                    player.Load(type);
                }
                else
                {
                    player.Load(type);
                }

                yield return new WaitForSeconds(0.15f);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Loads the sounds of the character in use, 0.15 s apart, then the success, death and coin
    /// sounds with the same gaps.
    /// </summary>
    IEnumerator LoadAllCharacterAndGameSound()
    {
        float delay = 0.15f;

        foreach (SoundType item in characterSoundsManager.GetAllSoundForCharacter(SaveManager.Instance.GetUsedCharacter()))
        {
            player.Load(item);

            yield return new WaitForSeconds(delay);
        }

        yield return new WaitForSeconds(delay);
        player.Load(SoundType.SuccessEnd);

        yield return new WaitForSeconds(delay);
        player.Load(SoundType.Game_Die);

        yield return new WaitForSeconds(delay);
        player.Load(SoundType.Game_PickUp_Coin);
    }

    /// <summary>
    /// Waits half a second before the start animation sound and skips it on restarts.
    /// </summary>
    IEnumerator PlayStartMachineSound()
    {
        yield return new WaitForSeconds(.5f);

        if (!GameController.Instance.IsRestarted)
            PlaySoundOrVoice(SoundType.Game_StartAnim);
    }

    private void PlayPitchedRevealSound(CharacterId characterId)
    {
        float pitch = 1.0f;

        // Asks for the sound of an Appear action, which also supplies the pitch passed on to
        // PlaySoundOrVoice.
        SoundType? type = characterSoundsManager.GetSoundType(characterId, new BallAction(BallActionType.Appear, 0), out pitch, SoundPlayMode.Normal);

        PlaySoundOrVoice(type.Value, pitch);
    }

    void OnSkipAnimations()
    {
        player.Stop(SoundType.Game_StartAnim);
        player.Stop(SoundType.Game_EndAnim);
    }

    /// <summary>
    /// Reloads a voice after it is re-recorded, so the newly saved file replaces the old one.
    /// </summary>
    void OnSavedVoice(VoiceType type)
    {
        player.Unload(type);
        player.Load(type);
        player.Load(type);
    }

    void OnWillCloseMusicSelectGUI()
    {
        player.StopAllMusic();
        player.Resume(MusicType.Menu001);

        StartCoroutine(LoadAllVoice(true));
    }

    void OnPlaySample(MusicType t)
    {
        player.Stop(t);
        player.Play(t, 1, false);
    }

    void OnStopSample(MusicType t)
    {
        player.Stop(t);
    }

    void OnMenuStarted()
    {
        InitializeMenuAudio();
    }

    /// <summary>
    /// The menu track is paused rather than stopped, so OnMusicSelectClosed can resume it after
    /// samples have been stopped.
    /// </summary>
    void OnMusicSelectOpened()
    {
        player.Pause(menuMusic);
    }

    void OnMusicSelectClosed()
    {
        player.StopAllMusic();
        player.Resume(menuMusic);
    }

    void OnCoinDoubledAnimation()
    {
        StartCoroutine(CoinsUp());
    }

    /// <summary>
    /// Runs once per game setup. It syncs the saved voice list with files on disk, then loads the
    /// selected track into a single music slot. Afterwards it starts voice loading, sound loading
    /// and the start sound as three coroutines that run side by side.
    /// </summary>
    void OnGameInitialized()
    {
        endGame = false;

        CkeckVoiceFiles();

        GameController.Instance.onGameWillExit += OnGameWillExit;

        MusicType[] types;
        GetIngameMusicType(out types);

        try
        {
            AudioDatabase.MusicEntry entry = AudioDatabase.Instance.GetAudioData(types[0]);

            if (entry != null)
            {
                player.Initialize(1, NativeAudioType.Music);
                player.Load(types[0], true);
            }
        } catch(Exception e)
        {
            Logger.LogException(e);
        }

        StartCoroutine(LoadAllVoice());
        StartCoroutine(LoadAllCharacterAndGameSound());
        StartCoroutine(PlayStartMachineSound());
    }

    /// <summary>
    /// Starts the in-game track and stops the start animation sound, or the recorded voice that
    /// replaced it.
    /// </summary>
    void OnGameStarted()
    {
        // background music
        MusicType[] types;
        GetIngameMusicType(out types);
        player.Play(types[0], 0, false);

        StopSoundOrVoice(SoundType.Game_StartAnim);
        StartCoroutine(StartSlowGameEvent());
    }

    void OnGameWillExit()
    {
        player.Stop(SoundType.Game_StartAnim);
    }

    IEnumerator StartSlowGameEvent()
    {
        yield return new WaitForSeconds(.1f);
        gameStarted = true;
    }

    void OnCheckpoint(TileData tile)
    {
        if (gameStarted)
        {
            player.Play(SoundType.Game_Checkpoint);
        }
    }

    /// <summary>
    /// A SpringNow directly after a flagged lane change is consumed silently once. Otherwise a
    /// recorded jump voice matching the action's sound plays through PlaySoundOrVoice. Failing
    /// that, if any jump voices are loaded, a random one plays instead of the sound. Only when no
    /// jump voices are loaded does the character sound play with the pitch the sounds manager
    /// returned.
    /// </summary>
    void OnBallAction(BallAction action)
    {
        if (action.action == BallActionType.SpringNow && laneChange)
        {
            laneChange = false;
            return;
        }

        float pitch;
        SoundType? type = null;

        type = characterSoundsManager.GetSoundType(SaveManager.Instance.GetUsedCharacter(), action, out pitch, SoundPlayMode.Normal);

        if (type.HasValue)
        {
            float voicePitch;

            VoiceType? voiceType = GetEqualsVoice(type.Value, out voicePitch);

            if (voiceType.HasValue && jumpVoiceList.Contains(voiceType.Value) && VoiceExists(voiceType.Value))
            {
                PlaySoundOrVoice(type.Value, voicePitch);

                return;
            }
            else if (jumpVoiceList != null && jumpVoiceList.Count > 0)
            {
                voiceType = jumpVoiceList[UnityEngine.Random.Range(0, jumpVoiceList.Count)];

                foreach (VoiceType item in SaveManager.Instance.ExistsVoiceMakers)
                {
                    if (item == voiceType)
                    {
                        AudioDatabase.VoiceEntry v = AudioDatabase.Instance.GetAudioData(voiceType.Value);

                        // Overwrites the pitch that GetEqualsVoice gave for the original sound
                        // with one drawn from the chosen voice's own range.
                        voicePitch = UnityEngine.Random.Range(v.minPitch, v.maxPitch);

                        break;
                    }
                }

                player.Play(voiceType, voicePitch);

                return;
            }

            player.Play(type, null, pitch);
        }
    }

    void OnBallAppeared(CharacterId characterId)
    {
        player.Stop(SoundType.Game_StartAnim);
        PlayPitchedRevealSound(characterId);
    }

    void OnPickUp(TileData data)
    {
        if (data.pickupData.type == PickupType.Coin)
        {
            player.Play(SoundType.Game_PickUp_Coin);
        }
    }

    /// <summary>
    /// Success plays the end animation sound directly, while a failed run goes through voice
    /// substitution so a recorded death voice can replace Game_Die.
    /// </summary>
    void OnGameEnded(bool success)
    {
        gameStarted = false;
        endGame = true;
        successEndGame = success;
        player.StopAllMusic();

        if (success)
            player.Play(SoundType.Game_EndAnim);
        else
            PlaySoundOrVoice(SoundType.Game_Die);
    }

    void OnCoinAnimationFinishedEvent()
    {
        StartCoroutine(CoinsUp());
    }

    /// <summary>
    /// The new choice is always stored, but music is reloaded only outside the tutorial. The music
    /// pool is emptied and rebuilt with a single slot before the track is loaded.
    /// </summary>
    void OnChangeIngameMusicType(MusicType type)
    {
        ingameEasyMusic = type;

        if (!GameController.Instance.IsTutorial)
        {
            MusicType[] types;
            GetIngameMusicType(out types);

            try
            {
                AudioDatabase.MusicEntry entry = AudioDatabase.Instance.GetAudioData(types[0]);

                if (entry != null)
                {
                    player.UnloadAll(NativeAudioType.Music);
                    player.Initialize(1, NativeAudioType.Music);
                    player.Load(types[0], true);
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }
    }

    /// <summary>
    /// Waits one frame, then plays six coin sounds 1/6 s apart, about one second in all.
    /// </summary>
    IEnumerator CoinsUp()
    {
        yield return null;

        for (int i = 0; i < 6; i++)
        {
            player.Play(SoundType.Game_PickUp_Coin);
            yield return new WaitForSeconds(1f / 6f);
        }
    }

    /// <summary>
    /// Returns a one-element array holding the current in-game track; the catch falls back to
    /// Laboratory001.
    /// </summary>
    void GetIngameMusicType(out MusicType[] types)
    {
        types = new MusicType[1];

        try
        {
            types[0] = ingameEasyMusic;
        }
        catch(Exception e)
        {
            types[0] = MusicType.Laboratory001;
            Logger.LogException(e);
        }
    }

    bool IsActiveSlotMachinePanel()
    {
        return false;
    }

    /// <summary>
    /// A recorded voice linked to the sound takes priority and plays at a random pitch from its own
    /// range; otherwise the sound plays at pitchIn, which defaults to 4.
    /// </summary>
    private void PlaySoundOrVoice(SoundType type, float pitchIn = 4)
    {
        float pitch;

        VoiceType? voiceType = GetEqualsVoice(type, out pitch);

        if (voiceType.HasValue && VoiceExists(voiceType.Value))
        {
            player.Play(voiceType, pitch);
        }
        else
        {
            player.Play(type, null, pitchIn);
        }
    }

    /// <summary>
    /// Stops the linked voice only while it is playing; in every other case the plain sound is
    /// stopped.
    /// </summary>
    private void StopSoundOrVoice(SoundType type)
    {
        float pitch;

        VoiceType? voiceType = GetEqualsVoice(type, out pitch);

        if (voiceType.HasValue && VoiceExists(voiceType.Value) && player.IsPlaying(voiceType.Value))
        {
            player.Stop(voiceType.Value);
        }
        else
        {
            player.Stop(type);
        }
    }

    private bool VoiceExists(VoiceType type)
    {
        return SaveManager.Instance.ExistsVoiceMakers.Contains(type);
    }

    /// <summary>
    /// Reconciles the saved voice list with &lt;persistentDataPath&gt;/Voice/&lt;TypeName&gt;.wav
    /// files. A type whose file is gone is removed until no copy is left, and a file without a list
    /// entry is added once.
    /// </summary>
    private void CkeckVoiceFiles()
    {
        string path = Application.persistentDataPath + "/Voice/";

        string name;

        foreach (VoiceType type in Enum.GetValues(typeof(VoiceType)))
        {
            name = type.ToString() + ".wav";

            if (!File.Exists(path + name) && VoiceExists(type))
            {
                while (SaveManager.Instance.ExistsVoiceMakers.Remove(type)) { };
            }
            else if (File.Exists(path + name) && !VoiceExists(type))
            {
                SaveManager.Instance.ExistsVoiceMakers.Add(type);
            }
        }
    }

    /// <summary>
    /// Takes the first voice entry whose equivalent sound matches, then returns it only if the
    /// player has recorded it. The pitch is drawn from that entry's min–max range. Otherwise it
    /// returns null with pitch 4.
    /// </summary>
    private VoiceType? GetEqualsVoice(SoundType soundType, out float pitch)
    {
        VoiceType? voiceType = null;

        foreach (AudioDatabase.VoiceEntry v in AudioDatabase.Instance.voiceEntrties)
        {
            if (v.eqvivalentSoundType == soundType)
            {
                voiceType = v.type;
                break;
            }
        }

        if (voiceType != null)
        {
            foreach (VoiceType item in SaveManager.Instance.ExistsVoiceMakers)
            {
                if (item == voiceType)
                {
                    AudioDatabase.VoiceEntry v = AudioDatabase.Instance.GetAudioData(item);

                    pitch = UnityEngine.Random.Range(v.minPitch, v.maxPitch);

                    return voiceType;
                }
            }
        }

        pitch = 4;

        return null;
    }
}
