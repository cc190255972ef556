/*
 * Runs the level's background ambiance and music on one sound object. Start sets the first zone
 * state, starts ambiance loop 0 and launches the music system on silence. After that, PlaySound
 * takes the current ambiance state and reverb level. LoopMusic takes the wanted music and also
 * eases a music filter while the close zoom UI is open. TryPauseMusic and TryResumeMusic pair up
 * through musicOnPause.
 */
using UnityEngine;

public class AmbianceSound
{
    string[] STATE_NAMES = { "SS_LevelZone", "SS_Weather" };
    string[] STATES = {
        // LevelZone
        "ABBAYE_CAVE", "ABBAYE_OVERGROUND", "ENTRANCE", "VILLAGE", "PLAIN", "TEMPLE", "SHORE",
        // Weather
        "CLEAR", "RAIN", "WIND"
    };
    /// <summary>
    /// Each STATES entry maps by index to its ambiance loop here. The weather entries map to 3,
    /// past the end of LEVEL_EVENT_PLAY, so PlaySound never switches loops for them.
    /// </summary>
    int[] STATES_LEVEL = { 0, 0, 1, 1, 1, 2, 2, 3, 3, 3 };

    string[] LEVEL_EVENT_PLAY = { "Play_Ambiance_OPEN", "Play_Ambiance_CLOSE", "Play_Ambiance_WATER" };
    string[] LEVEL_EVENT_STOP = { "Stop_Ambiance_OPEN", "Stop_Ambiance_CLOSE", "Stop_Ambiance_WATER" };

    string REVERB_RTPC = "Ambiance_Enclo";

    string[] MUSICS = { "Soul_Rain_Forest", "Soul_Gerland_Abbaye", "Soul_Ice_Floor", "Soul_Dawn" };
    const string NO_MUSIC = "Silence";
    const string NO_MUSIC_LONG = "Silence_long";

    const string MUSIC_EVENT_PLAY = "Play_Music_System";
    const string MUSIC_EVENT_STOP = "Stop_Music_System";

    const string MUSIC_EVENT_PAUSE = "Pause_Music_System";
    const string MUSIC_EVENT_RESUME = "Resume_Music_System";

    const string MUSIC_DYN_FILTER = "MUSIC_dynFilter";
    const float dynFilterSmooth = 10f;

    string MUSIC_STATE = "M_State";

    GameObject gameObject;

    AmbianceSoundType lastState;
    int lastDirState;
    MusicLoopType currentMusic;

    float dynFilter;
    float zoomMusicDownRate;

    /// <summary>
    /// Indexed by the music enum's integer value, with one slot more than MUSICS because LoopMusic
    /// reads MUSICS at that value minus one.
    /// </summary>
    bool[] musicStarted;
    bool[] musicNeedRestart;
    bool onLongSilence;

    bool musicOnPause;

    public AmbianceSound(GameObject newGameObject, float newZoomMusicDownRate)
    {
        gameObject = newGameObject;
        zoomMusicDownRate = newZoomMusicDownRate;
        musicStarted = new bool[MUSICS.Length + 1];
        musicNeedRestart = new bool[MUSICS.Length + 1];
    }

    public void Start()
    {
        TryResumeMusic();

        lastState = AmbianceSoundType.ABBAYE_CAVE;
        lastDirState = 0;
        SoundUtils.SetState(STATE_NAMES[0], STATES[0]);
        SoundUtils.PostEvent(LEVEL_EVENT_PLAY[0], gameObject);

        currentMusic = MusicLoopType.NONE;
        SoundUtils.SetSwitch(MUSIC_STATE, NO_MUSIC, gameObject);
        SoundUtils.PostEvent(MUSIC_EVENT_PLAY, gameObject);

        dynFilter = 0f;
        SoundUtils.SetRTPCValue(MUSIC_DYN_FILTER, dynFilter, gameObject);
    }

    public void Stop()
    {
        foreach (string stopEvent in LEVEL_EVENT_STOP)
        {
            SoundUtils.PostEvent(stopEvent, gameObject);
        }
        SoundUtils.PostEvent(MUSIC_EVENT_STOP, gameObject);
    }

    public void TryPauseMusic()
    {
        if (!musicOnPause)
        {
            // Only JARDIN_THEATRE music is paused; for any other current music this does nothing.
            if (currentMusic == MusicLoopType.JARDIN_THEATRE)
            {
                musicOnPause = true;
                SoundUtils.PostEvent(MUSIC_EVENT_PAUSE, gameObject);
            }
        }
    }

    public void TryResumeMusic()
    {
        if (musicOnPause)
        {
            SoundUtils.PostEvent(MUSIC_EVENT_RESUME, gameObject);
            musicOnPause = false;
        }
    }

    public void PlaySound(AmbianceSoundType newState, int reverbLevel)
    {
        if (lastState != newState)
        {
            // The enum's integer value indexes STATES and STATES_LEVEL, and values below CLEAR
            // pick the zone group, so AmbianceSoundType must follow the order of STATES.
            int newDirState = STATES_LEVEL[(int)newState];
            int oldDirState = lastDirState;
            lastState = newState;
            SoundUtils.SetState(STATE_NAMES[newState < AmbianceSoundType.CLEAR ? 0 : 1], STATES[(int)lastState]);
            // Example: going from ABBAYE_CAVE (loop 0) to TEMPLE (loop 2) posts
            // Stop_Ambiance_OPEN, then Play_Ambiance_WATER. Going from ENTRANCE to VILLAGE stays
            // on loop 1 and posts nothing. RAIN maps to 3, is skipped, and leaves lastDirState
            // unchanged.
            if (oldDirState != newDirState && oldDirState < LEVEL_EVENT_PLAY.Length && newDirState < LEVEL_EVENT_PLAY.Length)
            {
                SoundUtils.PostEvent(LEVEL_EVENT_STOP[oldDirState], gameObject);
                SoundUtils.PostEvent(LEVEL_EVENT_PLAY[newDirState], gameObject);
                lastDirState = newDirState;
            }
        }

        SoundUtils.SetGlobalRTPCValue(REVERB_RTPC, reverbLevel);
    }

    public void LoopMusic(MusicLoopType newMusic)
    {
        GameController gameController = GameController.GetInstance();

        if (newMusic != currentMusic)
        {
            // Switching to JARDIN_THEATRE stops the music system and restarts it from silence
            // before the switch below is set.
            if (newMusic == MusicLoopType.JARDIN_THEATRE)
            {
                SoundUtils.PostEvent(MUSIC_EVENT_STOP, gameObject);
                SoundUtils.SetSwitch(MUSIC_STATE, NO_MUSIC, gameObject);
                SoundUtils.PostEvent(MUSIC_EVENT_PLAY, gameObject);
            }
            // If the track is flagged as started and no long silence is running, the long silence
            // plays and currentMusic stays as it was. The next call for that track then differs
            // again, clears onLongSilence and selects the track.
            if (!onLongSilence && musicStarted[(int)newMusic])
            {
                onLongSilence = true;
            }
            else
            {
                onLongSilence = false;
            }

            musicStarted[(int)newMusic] = musicNeedRestart[(int)newMusic];
            if (newMusic == MusicLoopType.NONE)
            {
                SoundUtils.SetSwitch(MUSIC_STATE, NO_MUSIC, gameObject);
                currentMusic = newMusic;
            }
            else if (onLongSilence)
            {
                SoundUtils.SetSwitch(MUSIC_STATE, NO_MUSIC_LONG, gameObject);
            }
            else
            {
                SoundUtils.SetSwitch(MUSIC_STATE, MUSICS[(int)newMusic - 1], gameObject);
                currentMusic = newMusic;
            }
        }
        if (gameController.uiController.closeZoomUI.IsOnZoom() && !gameController.uiController.GetTerminalUI().IsDisplayed())
        {
            // Lerp clamps its factor to 1. At 60 fps the factor is about 0.17, so each frame
            // covers a sixth of the remaining gap; at 10 fps or slower the filter jumps straight
            // to its target.
            dynFilter = Mathf.Lerp(dynFilter, zoomMusicDownRate, dynFilterSmooth * Time.deltaTime);
        }
        else
        {
            dynFilter = Mathf.Lerp(dynFilter, 0f, dynFilterSmooth * Time.deltaTime);
        }
        SoundUtils.SetRTPCValue(MUSIC_DYN_FILTER, dynFilter, gameObject);
    }

    public void PlayStringer(string stringerName)
    {
        SoundUtils.PostTrigger(stringerName, gameObject);
    }
}
