/*
 * Plays looping background music and one-shot sound effects on two AudioSources added to the
 * GridCamera object, reacting to game events it subscribes to when constructed. Music follows the
 * game state stack. On GameStateManager's exiting signal, the topmost stack state that has an
 * entry in the music table is compared with the state the current music was chosen for. If they
 * differ, the music fades out while a registered transition callback holds the transition until
 * the fade finishes, and on the entered signal the new clip is chosen and faded in. Galaxy changes
 * and story requests replace the music outside that path, and connect, disconnect and rotate
 * requests are collected between frames and resolved once per Update call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SoundManager
{
    /// <summary>
    /// Shared by every instance, and each constructor fills in the clip of these same entries.
    /// PlayEffect looks events up here, so an event without an entry makes the indexer throw
    /// KeyNotFoundException.
    /// </summary>
    public static Dictionary<AudioEvent, AudioClipConf> AudioConf = new Dictionary<AudioEvent, AudioClipConf> {
        
        { AudioEvent.MAP_STARTED, new AudioClipConf { clipResourceName = "sfx_puzzle_initializes", volume = 0.2f }},
        { AudioEvent.CONNECT, new AudioClipConf { clipResourceName = "sfx_connect" }},
        { AudioEvent.DISCONNECT, new AudioClipConf { clipResourceName = "sfx_disconnect" }},
        { AudioEvent.ROTATE, new AudioClipConf { clipResourceName = "sfx_rotate_tile" }},
        { AudioEvent.GOAL_TILES_FILLED, new AudioClipConf { clipResourceName = "sfx_level_success_charge_obtained" }},
        { AudioEvent.MINE_EXPLODES, new AudioClipConf { clipResourceName = "sfx_mine" }},
        { AudioEvent.AFTER_GAME_SCREEN_LOSS, new AudioClipConf { clipResourceName = "sfx_level_fail" }},
        { AudioEvent.AFTER_GAME_SCREEN_STAR_PARTICLES_1, new AudioClipConf { clipResourceName = "sfx_star1" }},
        { AudioEvent.AFTER_GAME_SCREEN_STAR_PARTICLES_2, new AudioClipConf { clipResourceName = "sfx_star2" }},
        { AudioEvent.AFTER_GAME_SCREEN_STAR_PARTICLES_3, new AudioClipConf { clipResourceName = "sfx_star3" }},
        { AudioEvent.TELEPORT_START, new AudioClipConf { clipResourceName = "sfx_portal_send" }},
        { AudioEvent.TELEPORT_END, new AudioClipConf { clipResourceName = "sfx_portal_receive" }}

    };

    /// <summary>
    /// mainSource carries the looping music and effectSource the one-shot effects.
    /// </summary>
    public AudioSource mainSource, effectSource;
    /// <summary>
    /// Music volume is the product of these two: the settings value and the per-clip value from the
    /// music info. For example, 0.5 and 0.8 give 0.4 once a fade-in finishes.
    /// </summary>
    private float mainSourceBaseVolume = 1.0f, mainSourcePerClipVolume = 1.0f;

    /// <summary>
    /// Last clip loaded by name, which is unloaded before the next one is loaded; clips passed in
    /// directly are not stored here.
    /// </summary>
    private AudioClip backgroundMusic;
    /// <summary>
    /// State the current music was chosen for; each exit check compares against it to decide
    /// whether the music changes.
    /// </summary>
    private GameState backgroundMusicPlayingForState;

    /// <summary>
    /// Set by CheckForBackgroundMusicChange on the exiting signal and read on the entered signal,
    /// so the decision spans one transition.
    /// </summary>
    private bool backgroundMusicWillChange = false;
    private GameState newBackgroundMusicState;

    // sound effects
    private bool rotateSoundRequested = false;
    /// <summary>
    /// These flags, with rotateSoundRequested above, only mark a request; PlayComplexSoundEffects
    /// turns them into at most one sound per frame.
    /// </summary>
    private bool disconnectSoundRequested = false;
    private bool connectSoundRequested = false;

    // background music transitions
    private bool changingGalaxies = false;
    private int changingGalaxiesTarget = 0;
    /// <summary>
    /// Fade-out started by a galaxy change, ended early once the new galaxy's visuals are built.
    /// </summary>
    private BackgroundProcess galaxyChangeBackgroundProcess;
    
    /// <summary>
    /// Requires an object named GridCamera to exist, since both sources are added to it; each
    /// instance adds its own two sources and its own event subscriptions.
    /// </summary>
    public SoundManager()
    {
        // add sound sources.
        mainSource = GameObject.Find("GridCamera").AddComponent<AudioSource>();
        effectSource = GameObject.Find("GridCamera").AddComponent<AudioSource>();

        // load resources
        foreach(AudioClipConf audioClipConf in AudioConf.Values)
        {
            // Clips are loaded once here from the Music folder in Resources, so PlayEffect does no
            // loading.
            audioClipConf.clip = Resources.Load<AudioClip>("Music/" + audioClipConf.clipResourceName);
        }

        // start listening to game events
        GameEvents.MapStarted += HandleMapStarted;
        GameEvents.TetraRotationStarted += HandleTetraRotationStarted;
        GameEvents.ConnectionBroken += HandleConnectionBroken;
        GameEvents.NewConnectionWasMade += HandleNewConnectionWasMade;
        GameEvents.TeleportStarted += HandleTeleportStarted;
        GameEvents.PortalReceived += HandlePortalReceived;
        GameEvents.GalaxyChanged += HandleGalaxyChanged;
        GameEvents.GalaxyVisualsConstructed += HandleGalaxyVisualsConstructed;
        GameEvents.StoryMusicRequested += HandleStoryMusicRequested;
        GameEvents.VictoryStarParticlesStarted += HandleVictoryStarParticlesStarted;
        GameEvents.VictoryScreenLossTextPassesBy += HandleVictoryScreenLossTextPassesBy;
        GameEvents.GameEnded += HandleGameEnded;
        GameEvents.ExitingGameState += HandleExitingGameState;
        GameEvents.EnteredGameState += HandleEnteredGameState;
        GameEvents.GameSettingsChanged += HandleGameSettingsChanged;
        GameEvents.GameSettingsLoaded += HandleGameSettingsLoaded;
    }

    /// <summary>
    /// Restarts the music source from silence: the volume is set to 0 before Play, and a fade-in
    /// process raises it toward base times per-clip volume, so each new clip enters with a fade.
    /// </summary>
    private void PlayBackgroundMusicClip(AudioClip audioClip, float volume = 1.0f)
    {
        mainSource.Stop();
        mainSource.clip = audioClip;
        mainSource.playOnAwake = false;
        mainSource.loop = true;

        mainSourcePerClipVolume = volume;
        mainSource.volume = 0f;
        mainSource.Play();

        GetFadeInBackgroundProcess().Start();
    }

    /// <summary>
    /// Stops the current background music and starts playing the music from the specified clip name. If clipName is null, nothing changes.
    /// </summary>
    /// <param name="clipName"></param>
    private void PlayBackgroundMusicClip(string clipName, float volume = 1.0f)
    {
        // A null name leaves the current clip and volume untouched; the no-music case in
        // PlayBackgroundMusicForGameState relies on this, since the earlier fade-out has already
        // brought the source to volume 0.
        if (clipName == null)
        {
            return;
        }

        // Frees the previously loaded clip before loading the next, so only one name-loaded clip
        // is held at a time.
        if (backgroundMusic != null)
            Resources.UnloadAsset(backgroundMusic);

        backgroundMusic = Resources.Load<AudioClip>("Music/" + clipName);

        PlayBackgroundMusicClip(backgroundMusic, volume);
    }

    /// <summary>
    /// Runs on the exiting signal, when the stack already shows the target, because EnterNewState
    /// pushes and ExitIntoStatus pops before the transition starts. The topmost stack state that
    /// has a music entry decides the music.
    /// </summary>
    private void CheckForBackgroundMusicChange()
    {
        // depending on the current musicStateStack determine what is the proper music clip to play.
        // if different than the currently playing one, stop the current music clip and start playing the new one.

        GameState newMusicState = GameStateManager.TopmostStateFromList(
            GameConstants.BACKGROUND_MUSIC_INFO.Keys.ToList());

        // For example, pushing a state without a music entry keeps the same topmost music state,
        // so nothing changes and no fade runs.
        if (newMusicState != backgroundMusicPlayingForState)
        {
            backgroundMusicWillChange = true;
            newBackgroundMusicState = newMusicState;
        }
        else
        {
            backgroundMusicWillChange = false;
            newBackgroundMusicState = GameState.UNDEFINED_STATE;
        }
    }

    /// <summary>
    /// Runs on the entered signal and acts only if the exiting check found a different music state.
    /// </summary>
    private void PlayBackgroundMusicForGameState()
    {
        if (backgroundMusicWillChange == false) return;

        backgroundMusicPlayingForState = newBackgroundMusicState;

        // special case: no music
        if (newBackgroundMusicState == GameState.UNDEFINED_STATE)
        {
            // UNDEFINED_STATE means no music, and passing null leaves the faded-out source as it
            // is.
            PlayBackgroundMusicClip((string)null);
            return;
        }

        BackgroundMusicInfo musicInfo;
        // The galaxy and star indices from player data select entries in the per-galaxy lists and
        // the star sets below.
        int galaxy = WorldScript.instance.playerData.currentGalaxy;
        int star = WorldScript.instance.playerData.currentStarIndex;
        
        // During a galaxy change, the map falls through to its generic table entry, and
        // HandleGalaxyVisualsConstructed later plays the new galaxy's clip.
        if (newBackgroundMusicState == GameState.GALAXY_MAP && !changingGalaxies)
        {
            musicInfo = GameConstants.GALAXY_BACKGROUND_MUSIC[galaxy];
        }

        else if (newBackgroundMusicState == GameState.GAME_REGULAR)
        {
            // Stars in the suspense set get a fixed clip at 0.8 volume instead of the galaxy's
            // gameplay music.
            if(GameConstants.SUSPENSE_MUSIC_RESOURCE.Contains(star))
            {
                musicInfo = new BackgroundMusicInfo {
                    resourceName = "Story/galaxy25_suspense_80s_td_style",
                    volume = 0.8f
                };
            }
            else
            {
                musicInfo = GameConstants.GAMEPLAY_BACKGROUND_MUSIC[galaxy];
            }
        }

        else if(newBackgroundMusicState == GameState.READER_SCREEN)
        {
            musicInfo = null;
            // The first story entry whose star set contains the current star wins; with no match,
            // the reader screen uses its generic table entry.
            foreach( var kvp in GameConstants.STORY_MUSIC_RESOURCE )
            {
                if( kvp.Key.Contains( star ) )
                {
                    musicInfo = kvp.Value;
                    break;
                }
            }
            if( musicInfo == null )
                musicInfo = GameConstants.BACKGROUND_MUSIC_INFO[ newBackgroundMusicState ];
        }
        else
        {
            // Other states use their own entry in the music table.
            musicInfo = GameConstants.BACKGROUND_MUSIC_INFO[newBackgroundMusicState];
        }
        
        PlayBackgroundMusicClip(musicInfo.resourceName, musicInfo.volume);
    }

    /// <summary>
    /// Fades from the volume read when the process is built down to 0 over the fade-out time.
    /// </summary>
    private BackgroundProcess GetFadeOutBackgroundProcess()
    {
        BackgroundProcess bp = BackgroundProcessManager.GetNewProcess();
        bp.duration = GameConstants.BACKGROUND_MUSIC_FADEOUT_TIME;

        float startingVolume = mainSource.volume;
        bp.frameCall = (time) => {
            mainSource.volume = startingVolume * (1f - time);
        };
        // The final call sets exactly 0, whatever value the last frame left.
        bp.finalCall = () => {
            mainSource.volume = 0f;
        };

        return bp;
    }

    /// <summary>
    /// Fades toward base times per-clip volume; because the fields are read each frame, a settings
    /// change during the fade affects its target.
    /// </summary>
    private BackgroundProcess GetFadeInBackgroundProcess()
    {
        BackgroundProcess bp = BackgroundProcessManager.GetNewProcess();
        bp.duration = GameConstants.BACKGROUND_MUSIC_FADEIN_TIME;
        bp.frameCall = (time) => {
            mainSource.volume = mainSourceBaseVolume * mainSourcePerClipVolume * time;
        };
        bp.finalCall = () => {
            mainSource.volume = mainSourceBaseVolume * mainSourcePerClipVolume;
        };

        return bp;
    }

    private void PlayEffect(AudioEvent audioEvent)
    {
        AudioClipConf conf = AudioConf[audioEvent];
        effectSource.PlayOneShot(conf.clip, conf.volume);
    }
   
    /// <summary>
    /// Priority is connect, then disconnect, then rotate: if a rotation and a new connection are
    /// reported in the same frame, only the connect sound plays. All three flags are cleared
    /// afterwards, so requests never carry into the next frame.
    /// </summary>
    private void PlayComplexSoundEffects()
    {
        // pick one: the one that comes first in the if-then-else is actually playing the sound.
        
        if(connectSoundRequested)
        {
            PlayEffect(AudioEvent.CONNECT);
        }
        else
        if(disconnectSoundRequested)
        {
            PlayEffect(AudioEvent.DISCONNECT);
        }
        else
        if(rotateSoundRequested)
        {
            PlayEffect(AudioEvent.ROTATE);
        }

        rotateSoundRequested = false;
        disconnectSoundRequested = false;
        connectSoundRequested = false;
    }

    /// <summary>
    /// The owner must call this each frame, or requested connect, disconnect and rotate sounds
    /// never play.
    /// </summary>
    public void Update()
    {
        PlayComplexSoundEffects();
    }

    #region Event Handlers

    /// <summary>
    /// Applies the settings at once, replacing the current music volume with base times per-clip.
    /// </summary>
    private void ResetVolumesAccordingToSettings(GameSettings settings)
    {
        mainSourceBaseVolume = settings.musicVolume;
        mainSource.volume = mainSourceBaseVolume * mainSourcePerClipVolume;
        effectSource.volume = settings.effectsvolume;
    }

    /// <summary>
    /// Handles GameStateManager's exiting signal. When the music will change, the registered
    /// callback returns true until the fade-out finalizes, which keeps the transition in its
    /// exiting phase, so the old music is silent before the new state is entered.
    /// </summary>
    private void HandleExitingGameState(GameState oldState, GameState newState)
    {
        CheckForBackgroundMusicChange();

        if (backgroundMusicWillChange)
        {
            BackgroundProcess bp = GetFadeOutBackgroundProcess();
            bp.Start();

            GameStateManager.RegisterTransitionCallback(() => {
                return !bp.finalizedFlag;
            });
        }
    }

    /// <summary>
    /// Called after currentState has been updated. Returning from GAME_OPTIMIZATION re-reads the
    /// settings from player data before the new music is picked.
    /// </summary>
    private void HandleEnteredGameState(GameState oldState, GameState newState)
    {
        // Update music volume only when coming back from optimize
        if (oldState == GameState.GAME_OPTIMIZATION)
        {
            ResetVolumesAccordingToSettings(WorldScript.instance.playerData.ObtainGameSettings());
        }

       PlayBackgroundMusicForGameState();
    }

    /// <summary>
    /// Fades the music out outside any state transition and marks the change, so the galaxy map
    /// does not choose per-galaxy music until the new visuals are built.
    /// </summary>
    private void HandleGalaxyChanged(int oldGalaxy, int newGalaxy)
    {
        changingGalaxies = true;
        galaxyChangeBackgroundProcess = GetFadeOutBackgroundProcess();
        galaxyChangeBackgroundProcess.Start();
    }

    /// <summary>
    /// Cuts any unfinished fade-out and starts the new galaxy's clip at its own volume. The flag is
    /// cleared even when no change was pending, and in that case nothing plays.
    /// </summary>
    private void HandleGalaxyVisualsConstructed(int galaxyIndex)
    {
        if (changingGalaxies)
        {
            if (galaxyChangeBackgroundProcess != null)
            {
                galaxyChangeBackgroundProcess.Terminate();
                galaxyChangeBackgroundProcess = null;
            }

            BackgroundMusicInfo musicInfo = GameConstants.GALAXY_BACKGROUND_MUSIC[galaxyIndex];
            string path = musicInfo.resourceName;
            float volume = musicInfo.volume;
            PlayBackgroundMusicClip(path, volume);
            Debug.Log("2 Playing galaxy bg music " + path + " with volume " + volume);
        }
        changingGalaxies = false;
    }

    /// <summary>
    /// Only the beginning of a teleport has a start sound; the receiving side is played by
    /// HandlePortalReceived.
    /// </summary>
    private void HandleTeleportStarted(bool displayBeginning, int starIndex, bool isGalaxyPortal)
    {
        if (displayBeginning)
        {
            PlayEffect(AudioEvent.TELEPORT_START);
        }
    }

    private void HandlePortalReceived(bool isGalaxyPortal)
    {
        PlayEffect(AudioEvent.TELEPORT_END);
    }

    private void HandleMapStarted()
    {
        PlayEffect(AudioEvent.MAP_STARTED);
    }

    /// <summary>
    /// Rotation and connection changes are only flagged here and are played on the next Update.
    /// </summary>
    private void HandleTetraRotationStarted(Tetra tetra)
    {
        rotateSoundRequested = true;
    }

    private void HandleConnectionBroken()
    {
        disconnectSoundRequested = true;
    }

    private void HandleNewConnectionWasMade()
    {
        connectSoundRequested = true;
    }

    /// <summary>
    /// Plays the given clip with per-clip volume 1. backgroundMusicPlayingForState is not changed,
    /// so the next exit check still compares against the last state-chosen music.
    /// </summary>
    private void HandleStoryMusicRequested(AudioClip audioClip)
    {
        PlayBackgroundMusicClip(audioClip);
    }

    /// <summary>
    /// starOrder values 2 and 3 pick their own sounds, and any other value, including 1, plays the
    /// first star sound.
    /// </summary>
    void HandleVictoryStarParticlesStarted(int starOrder)
    {
        AudioEvent audioEvent = AudioEvent.AFTER_GAME_SCREEN_STAR_PARTICLES_1;
        
        switch(starOrder)
        {
            case 2:
                audioEvent = AudioEvent.AFTER_GAME_SCREEN_STAR_PARTICLES_2;
                break;
            case 3:
                audioEvent = AudioEvent.AFTER_GAME_SCREEN_STAR_PARTICLES_3;
                break;
        }

        PlayEffect(audioEvent);
    }

    /// <summary>
    /// Only a win or a loss plays a sound; other statuses are silent, and the skip flag is not
    /// read.
    /// </summary>
    void HandleGameEnded(GameOverStatus gameOverStatus, bool isLevelSkipped)
    {
        if(gameOverStatus == GameOverStatus.GAME_LOSS)
        {
            PlayEffect(AudioEvent.MINE_EXPLODES);
        }

        if(gameOverStatus == GameOverStatus.GAME_WIN)
        {
            PlayEffect(AudioEvent.GOAL_TILES_FILLED);
        }
    }

    void HandleVictoryScreenLossTextPassesBy()
    {
        PlayEffect(AudioEvent.AFTER_GAME_SCREEN_LOSS);
    }

    private void HandleGameSettingsChanged(GameSettings settings)
    {
        ResetVolumesAccordingToSettings(settings);
    }

    private void HandleGameSettingsLoaded(GameSettings settings)
    {
        ResetVolumesAccordingToSettings(settings);
    }

    #endregion
} // manager end
