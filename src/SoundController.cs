/*
 * Plays sound effects and music through the IrrKlang engine, with one music track at a time held
 * in playingsound and song names kept in static fields. The constructor scans SoundData for
 * subfolders whose names start with "Random" and records their .wav files, so
 * PlayRandomFileFromDirectory can pick one and hand its path to PlaySound. PlayMusic either
 * switches tracks at once or, when asked to fade, only records the next song and sets
 * g_bFadingOut. Update must then be called regularly to lower the volume in steps and start
 * g_NextSong once the volume drops below zero. A stop receiver on each music track also starts
 * g_NextSong when that track ends by itself.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using IrrKlang;

/**
 * Controls what sounds/music play in the game.
 */
public class SoundController
{
    private ISoundEngine m_soundEngine;
    private ISoundSource m_musicSrc;
    public ISound playingsound = null;
    public static float g_volSndEfx = 1.0f;
    public ArrayList CommonSounds = new ArrayList();

    /// <summary>
    /// g_volCurrentMusic is the volume applied right now and is lowered during a fade;
    /// g_volMusicSetByUser is the level restored after a fade or a track change.
    /// </summary>
    private static float g_volCurrentMusic = 1.0f;
    private static float g_volMusicSetByUser = 1.0f;
    /// <summary>
    /// Time accumulated by Update since the last fade step; it is reset to zero at every step and
    /// whenever a new fade begins.
    /// </summary>
    private float m_elapsedTime = 0.0f;

    public static bool g_bPlaySound = true;
    public static bool g_bPlayMusic = true;

    /// <summary>
    /// Set by PlayMusic when fading is requested, and cleared when the fade finishes or a song
    /// starts immediately.
    /// </summary>
    public static bool g_bFadingOut = false;

    public static string g_PreviousSong = "";
    public static string g_CurrentSong = "";
    /// <summary>
    /// Read both by Update at the end of a fade and by the stop receiver when a track finishes.
    /// </summary>
    public static string g_NextSong = "";

    public static string g_SongBeforeCombat = "";


    public class EngineStopEventReceiver : ISoundStopEventReceiver
    {
        public virtual void OnSoundStopped(ISound sound, StopEventCause reason, object obj)
        {
            // The user data passed to setSoundStopEventReceiver is a bool: true for music and
            // false for sound effects, so only music tracks reach the code below.
            if (((Boolean)obj) == true)
            {
                Log.WriteToLog("Handling On SoundStopped");
                // Only a natural end starts the next song; other stop reasons, such as an explicit
                // Stop, are ignored.
                if (reason == StopEventCause.SoundFinishedPlaying)
                {                    
                    TerraAegrus.soundController.PlayMusic(SoundController.g_NextSong, false);
                }
            }
        }
    };

    public class RandomSoundDirectory
    {
        public string directoryName = "";
        public List<string> filesInDirectory = new List<string>();
        public Boolean isStepSoundEffect = false;

        public RandomSoundDirectory(string dirName, List<string> files, Boolean isStepSound )
        {
            directoryName = dirName;
            filesInDirectory = files;
            isStepSoundEffect = isStepSound;
        }
    }

    private List<RandomSoundDirectory> SoundDirectoryInfo = new List<RandomSoundDirectory>();

    public SoundController()
    {
        m_soundEngine = new ISoundEngine();
        Log.WriteToLog("Sound Engine Type: " + m_soundEngine.Name);

        DirectoryInfo soundDirectoryInfo = new DirectoryInfo("SoundData");
        if (soundDirectoryInfo.Exists)
        {
            DirectoryInfo[] allDirs = soundDirectoryInfo.GetDirectories();
            foreach (DirectoryInfo dirInfo in allDirs)
            {
                // Only folders named "Random..." are indexed, and those named "RandomStep..." are
                // also flagged as step sounds. Only bare file names are stored; the
                // SoundData\folder\file path is rebuilt when a file is played.
                if (dirInfo.Name.StartsWith("Random"))
                {
                    FileInfo[] allFiles = dirInfo.GetFiles("*.wav");
                    List<string> files = new List<string>();
                    foreach (FileInfo soundFileInfo in allFiles)
                    {
                        files.Add(soundFileInfo.Name);
                    }
                    SoundDirectoryInfo.Add(new RandomSoundDirectory(dirInfo.Name, files, dirInfo.Name.StartsWith("RandomStep")));
                }
            }
        }
    }

    /**
     * Play a sound file. 
     * soundFile - full path to sound file to be played.
     */
    public void PlaySound(string soundFile)
    {
        PlaySound(soundFile, false);
    }

    /**
     * Play a sound file. 
     * soundFile - full path to sound file to be played.
     */
    public void PlaySound(string soundFile, bool bPlayOnlyIfNotPlaying)
    {
        // check if the data exists
        if (soundFile == null)
        {
            Log.WriteToLog("***Error: Sound file is null!");
        }
        else if (!File.Exists(Globals.LocalPath(soundFile)))
        {
            Log.WriteToLog("***Error: Cannot play sound file. File does not exist: " + soundFile);
        }
        else
        {
            // This is checked after the existence test, so missing files are still logged even
            // while sound is off.
            if (!g_bPlaySound)
            {
                return;
            }

            string newFilePath;
            // When set, the call is skipped if any file from any indexed Random folder is playing,
            // not only the requested one. Paths are lowercased to match the lowercased names given
            // to GetSoundSource below.
            if (bPlayOnlyIfNotPlaying)
            {
                foreach (RandomSoundDirectory foundDirectoryFiles in SoundDirectoryInfo)
                {
                    foreach (string soundFileInDir in foundDirectoryFiles.filesInDirectory)
                    {
                        newFilePath = "SoundData\\" + foundDirectoryFiles.directoryName + "\\" + soundFileInDir;
                        if (m_soundEngine.IsCurrentlyPlaying(newFilePath.ToLower()))
                        {
                            Log.WriteToLog("Sound is currently playing.  Will not play : " + soundFile);
                            return;
                        }
                    }
                }
            }

            // play sound non looped and without sound effects
            Log.WriteToLog("About to play: " + soundFile);
            ISoundSource soundFileSource = m_soundEngine.GetSoundSource(soundFile.ToLower(), true);
            // The effects volume is applied to the source before Play2D, so it takes effect as the
            // sound starts.
            soundFileSource.DefaultVolume = g_volSndEfx;
            ISound soundScamPlayed = m_soundEngine.Play2D(soundFileSource, false, false, false);
            EngineStopEventReceiver playerStopHandler = new EngineStopEventReceiver();
            // Passing false as user data marks this as a sound effect, so the receiver ignores its
            // stop.
            soundScamPlayed.setSoundStopEventReceiver(playerStopHandler, false);
        }
    }
    
    /**
     * Plays a music file.
     * mp3ToPlay - full path of music file to be played.
     * bFadeIn - true to fade, false otherwise.
     */
    public void PlayMusic(string mp3ToPlay, bool bFadeIn, bool playInLoop)
    {
        // check if the data exists
        if (g_bPlayMusic)
        {
            // The file is checked only while music is enabled; with music off, the song names are
            // still recorded below.
            if (!File.Exists(Globals.LocalPath(mp3ToPlay)))
            {
                Log.WriteToLog("***Error: Cannot play music file. File does not exist: " + mp3ToPlay);
                return;
            }
        }

        // For an immediate switch, the old track is stopped and the new one is created paused,
        // since Play2D's third argument is startPaused. The volume is then set and UnPauseMusic
        // makes the track audible.
        if (!bFadeIn)
        {
            g_PreviousSong = g_CurrentSong;
            g_CurrentSong = mp3ToPlay;

            if (playingsound != null)
            {
                Log.WriteToLog("Stopping current song!");
                playingsound.Stop();
            }
            if (g_bPlayMusic)
            {
                m_musicSrc = m_soundEngine.GetSoundSource(mp3ToPlay.ToLower(), true);
                playingsound = m_soundEngine.Play2D(m_musicSrc, playInLoop, true, true);
                EngineStopEventReceiver playerStopHandler = new EngineStopEventReceiver(); 
                playingsound.setSoundStopEventReceiver(playerStopHandler, true);

                if (g_volCurrentMusic > GetMusicVolume())
                {
                    SetMusicVolume(GetMusicVolume(), true, false);
                }

                Log.WriteToLog("Playing music file immediately: " + mp3ToPlay + ". at volume: " + g_volCurrentMusic.ToString());
                g_bFadingOut = false;
                // Restores the user's level, undoing any lowered volume left over from a fade.
                SetMusicVolume(g_volMusicSetByUser, true, false);
                UnPauseMusic();             
            }
            else
            {
                Log.WriteToLog("Unforunately music is off (g_bPlayMusic == false), so music will not play. Current volume is: " + g_volCurrentMusic.ToString());
            }
        }
        else
        {
            // The current sound is not touched here. g_CurrentSong keeps the old song until Update
            // finishes the fade and calls PlayMusic(g_NextSong, false).
            Log.WriteToLog("Fading out current song (" + g_CurrentSong + "). Next song is: " + mp3ToPlay);
            m_elapsedTime = 0.0f;
            g_bFadingOut = true;
            g_PreviousSong = g_CurrentSong;
            g_NextSong = mp3ToPlay;
        }
    }

    /*
     * playInLoop is set to true by default.
    */
    public void PlayMusic(string mp3ToPlay, bool bFadeIn)
    {
        PlayMusic(mp3ToPlay, bFadeIn, true);
    }

    /*
     * Pauses the current song
    */
    public void PauseMusic()
    {
        if (playingsound != null)
        {
            playingsound.Paused = true;
        }
    }

    /*
     * Unpauses the current song.
    */
    public void UnPauseMusic()
    {
        if (playingsound != null)
        {
            playingsound.Paused = false;

            // A track that has already finished, such as a non-looped one, is replayed from the
            // start as g_CurrentSong.
            if (playingsound.Finished)
            {
                PlayMusic(g_CurrentSong, false);
            }
        }
    }

    /*
     * Given a volume between 0 and 1, sets the music volume, either immediately, or over a period of time (fade).
     */
    public void SetMusicVolume(float volume, bool bChangeVolumeImmediately, bool bChangeRequestedByUser)
    {
            // Values above 1 are rejected with nothing changed. Negative values are accepted, and
            // Update depends on this to detect the end of a fade.
            if (volume > 1)
            {
                Log.WriteToLog("***Error: Volume has to be less than 1. Trying to set max volume to: " + volume.ToString());
                return;
            }


            // When bChangeVolumeImmediately is false, no playback volume changes here; only the
            // user setting below may be updated.
            if (bChangeVolumeImmediately)
            {
                if (playingsound != null)
                {
                    playingsound.Volume = volume;
                }
                g_volCurrentMusic = volume;
            }

            // This variable is used to store what the user wanted the music vol to be in case the volume changes programmatically 
            // via fade for example
            if (bChangeRequestedByUser)
            {
                g_volMusicSetByUser = volume;
            }
    }

    /*
     * Gets the music volume as set by the user.
     */
    public float GetMusicVolume()
    {
        return g_volMusicSetByUser;
    }

    /*
     * Plays a random song from the passed in directory.
    */
    public void PlayRandomSongFromDirectory(string sDirectory)
    {
        DirectoryInfo songDirectoryInfo = new DirectoryInfo(sDirectory);
        if (songDirectoryInfo.Exists)
        {
            FileInfo[] allFiles = songDirectoryInfo.GetFiles("*.ogg");
            // Next(Length) picks an index from 0 to Length-1. The song is passed with fading on,
            // so it starts only after the current track has faded out.
            int randomSongIndex = Utility.Rnd.Next(allFiles.Length);
            this.PlayMusic(allFiles[randomSongIndex].FullName, true);
        }

    }

    /*
     * Plays a random sound effect from the passed in directory.
    */
    public void PlayRandomFileFromDirectory(string directoryName)
    {
        PlayRandomFileFromDirectory(directoryName, false);
    }

    public void PlayRandomFileFromDirectory(string directoryName, bool bPlayOnlyIfNotPlaying)
    {
        foreach (RandomSoundDirectory foundDirectoryFiles in SoundDirectoryInfo)
        {
            // Folder names are compared without regard to case, but the path built below uses the
            // caller's spelling.
            if (foundDirectoryFiles.directoryName.ToLower().Equals(directoryName.ToLower()))
            {
                int randomFileIndex = Utility.Rnd.Next(foundDirectoryFiles.filesInDirectory.Count);
                string fileToPlay = foundDirectoryFiles.filesInDirectory[randomFileIndex];
                PlaySound(@"SoundData\" + directoryName + @"\" + fileToPlay, bPlayOnlyIfNotPlaying);
                return;
            }
        }

        Log.WriteToLog("***Error: Sound Directory Not Found: " + directoryName);
    }
    
    /**
     * Updates the sound controller
     */
    public void Update(float elapsedTime)
    {
        if (g_bFadingOut)
        {
            m_elapsedTime = m_elapsedTime + elapsedTime;
            // Every 0.2 units of accumulated time the volume drops by 0.08. Starting from 1.0,
            // twelve steps reach 0.04 and the thirteenth gives -0.04, which ends the fade after
            // about 2.6 time units.
            if (m_elapsedTime >= 0.2)
            {
                m_elapsedTime = 0.0f;
                SetMusicVolume(g_volCurrentMusic - 0.08f, true, false);

                // The old track is paused and set back to the user's volume before the next song
                // starts. PlayMusic then stops the paused track and plays g_NextSong at once.
                if (g_volCurrentMusic < 0)
                {
                    Log.WriteToLog("Current song completed faded out. Playing next song: " + g_NextSong);
                    PauseMusic();
                    SetMusicVolume(g_volMusicSetByUser, true, false);
                    g_bFadingOut = false;

                    TerraAegrus.soundController.PlayMusic(g_NextSong, false);
                }
                else
                {
                    SetMusicVolume(g_volCurrentMusic, true, false);
                }
            }
        }
    }

}
