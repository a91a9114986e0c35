using System.Collections.Generic;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Xframework2
{
    /// <summary>
    /// This class wraps the MediaPlayer class, and the SoundEffect class to make audio simpler and more workable with the Engine.
    /// </summary>
    public static class XAudioEngine
    {
        //Collections of sound effects, and music
        static Dictionary<string, Song> songs; //List of background songs
        /// <summary>
        /// Last song started by PlayMusicTrack; it is compared against so that the same track is
        /// not restarted while it still plays.
        /// </summary>
        static Song currentlyPlayingSong; //This is the currently playing background song
        static Dictionary<string, SoundEffect> soundFX; //List of sound effects
        /// <summary>
        /// Public value get that returns SoundEffect.MasterVolume, applies to sound effects that play throughout the game
        /// </summary>
        public static float SFXVolume { get { return SoundEffect.MasterVolume; } set { SoundEffect.MasterVolume = MathHelper.Clamp(value, 0.0f, 1.0f); } }

        /// <summary>
        /// Represents the currently playing song's volume, testing has not shown this effects the volume of the Song object, can be used to remove AudioEngine from context to Media class
        /// </summary>
        public static float MusicVolume { get { return MediaPlayer.Volume; } set { MediaPlayer.Volume = value; } }

        //Contains audio related content, content loaded with this can only be unloaded using content.Unload().
        static ContentManager content;

        static bool initialized = false;


        /// <summary>
        /// Initializes audio engine, only thing that is required for the class to be useful (other than content)
        /// </summary>
        public static void Initialize(Game game)
        {
            // A separate ContentManager lets the audio assets be disposed together in Deinitialize
            // without touching the game's own content.
            content = new ContentManager(game.Services);
            content.RootDirectory = "Content";

            // Every other method reads the collections and content set up here, so calling them
            // before Initialize throws NullReferenceException.
            currentlyPlayingSong = null; //(Nothing yet)

            songs = new Dictionary<string, Song>(); //For song collectioning
            soundFX = new Dictionary<string, SoundEffect>(); //For SFX collectioning

            initialized = false;

            // Both volumes start at 0.75 on each Initialize.
            MediaPlayer.Volume = 0.75f;
            SoundEffect.MasterVolume = 0.75f;
            initialized = true;
        }

        /// <summary>
        /// Whether or not sound effect exists
        /// </summary>
        /// <param name="sfxName">What the sound effect is listed as in the Engine</param>
        /// <returns>Boolean value that represents whether the sound effect exists or not</returns>
        public static bool DoesSoundFXExist(string sfxName)
        {
            // A null name throws ArgumentNullException from the dictionary.
            return soundFX.ContainsKey(sfxName);
        }

        /// <summary>
        /// Adds a new sound effect
        /// </summary>
        /// <param name="contentName">AssetName in RootContent folder (no extension)</param>
        /// <param name="sfxName">What the sound effect is listed as in the Engine</param>
        public static void AddNewSoundEffect(string contentName, string sfxName)
        {
            //Removes current sfx if it exists
            if (DoesSoundFXExist(sfxName)) { soundFX.Remove(sfxName); }

            // The old entry is already removed, so if Load throws ContentLoadException for a
            // missing asset the name is left with no effect at all.
            SoundEffect sfx = content.Load<SoundEffect>(contentName);

            if (sfx != null) { soundFX.Add(sfxName, sfx); }
        }

        /// <summary>
        /// Play a sound effect
        /// </summary>
        /// <param name="sfxName">What the sound effect is listed as in the Engine</param>
        public static void PlaySoundEffect(string sfxName)
        {
            PlaySoundEffect(sfxName, 1f);
        }

        /// <summary>
        /// Plays sound effect with arguments for volume
        /// </summary>
        public static void PlaySoundEffect(string sfxName, float volume)
        {
            if (soundFX.ContainsKey(sfxName))
            {
                // Play throws InstancePlayLimitException when too many sounds are playing; that
                // call is dropped instead.
                try { soundFX[sfxName].Play(volume); }
                catch (InstancePlayLimitException) { }
            }
        }

        /// <summary>
        /// Plays a sound effect with arguments for volume
        /// </summary>
        /// <param name="sfxName">Sound Effect Name</param>
        /// <param name="volume">How loud sound will be played at (0.0 - 1.0)</param>
        /// <param name="pitch">How high or low the pitch of the sound will be (from -1.0 to 1.0) </param>
        /// <param name="pan">How to pan the sound (-1.0 left to 1.0 right)</param>
        /// <param name="loop">Whether the sound should loop</param>
        public static void PlaySoundEffect(string sfxName, float volume, float pitch, float pan, bool loop)
        {
            if (soundFX.ContainsKey(sfxName))
            {
                // This overload does not catch InstancePlayLimitException, so it reaches the
                // caller.
                soundFX[sfxName].Play(volume, pitch, pan, loop);
            }
        }

        /// <summary>
        /// Removes sound effect from the engine
        /// </summary>
        public static void DeleteSoundEffect(string sfxName)
        {
            // Only forgets the name; the effect stays loaded in content until Deinitialize.
            if (soundFX.ContainsKey(sfxName)) { soundFX.Remove(sfxName); }
        }

        /// <summary>
        /// Add a new background music track
        /// </summary>
        /// <param name="contentName">AssetName in RootContent folder (no extension)</param>
        /// <param name="songName">What the song is listed as in the Engine</param>
        public static void AddMusicTrack(string contentName, string songName)
        {
            //Remove song
            if (songs.ContainsKey(songName)) { songs.Remove(songName); }

            // The old entry is already removed, so a failed Load leaves the name empty.
            Song song = content.Load<Song>(contentName);

            //Prevent null references
            if (song == null) { return; }

            songs.Add(songName, song);
        }

        /// <summary>
        /// Play background music (Instant switch)
        /// </summary>
        /// <param name="songName">What the song is listed as in the Engine</param>
        /// <param name="repeat">Whether or not the song should loop</param>
        public static void PlayMusicTrack(string songName, bool repeat)
        {
            // Asking for the song already playing does nothing, and IsRepeating keeps its earlier
            // value; a song that has finished or been stopped starts again.
            if (songs.ContainsKey(songName) && (songs[songName] != currentlyPlayingSong || MediaPlayer.State == MediaState.Stopped))
            {
                MediaPlayer.Play(songs[songName]);
                currentlyPlayingSong = songs[songName];
                // Applies to the track just started.
                MediaPlayer.IsRepeating = repeat;
            }
        }

        /// <summary>
        /// Disposes every stored effect and empties the table; songs are left untouched.
        /// </summary>
        private static void KillAll()
        {
            foreach (KeyValuePair<string, SoundEffect> sfx in soundFX)
            {
                sfx.Value.Dispose();
            }

            soundFX.Clear();
        }

        /// <summary>
        /// content is null afterwards, so adding sounds or songs throws until Initialize runs
        /// again.
        /// </summary>
        public static void Deinitialize()
        {
            KillAll();

            initialized = false;

            // The songs are stopped and forgotten before the manager that loaded them unloads
            // them.
            MediaPlayer.Stop();
            songs.Clear();
            currentlyPlayingSong = null;
            content.Dispose();
            content = null;
        }

    }
}
