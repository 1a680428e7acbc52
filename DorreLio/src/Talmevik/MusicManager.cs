/*
 * Plays music through MediaPlayer and sound effects through XACT behind one static class. Music
 * volume is the stored level times an adjustment that pauseToTemp halves. A fade overrides that
 * volume in Update until revertFade restores it. A list of two songs plays the first once and
 * queues the second, which Update starts on repeat once MediaPlayer stops. AddMusic collects songs
 * for the parameterless PlayMusic. Update has to run each frame for fades, the XACT engine, the
 * delay gate and the queued loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DorreLio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Talmevik
{
    static class MusicManager
    {
        #region Media Player
		/**
		 * Use this for setting music volume, not native MediaPlayer.Volume.
		 */
		public static float MusicVolume
		{
			get
			{
				return musicvolume;
			}
			set
			{
				musicvolume = value;
				try
				{
					// The level is scaled by volumeadj, so 0.8 with pauseToTemp active becomes
					// 0.4.
					MediaPlayer.Volume = value * volumeadj;
				}
				catch (InvalidOperationException e)
				{
					Global.Log("Failed to set_MusicVolume: " + e.Message);
				}
			}
		}
        #endregion


        #region XACT Audio

        static AudioEngine audioEngine;
        static WaveBank waveBank;
        static SoundBank soundBank;


        public static float SoundVolume {
            get {
                return soundvolume;
            }
            set {
                soundvolume = value;
					// If XACT loading failed, soundCatagory stays a default AudioCategory with a
					// null Name. In that case the volume is only stored.
					if (soundCatagory.Name != null)
						soundCatagory.SetVolume(soundvolume);
            }
        }

		static AudioCategory soundCatagory;
		static float musicvolume;
		static float soundvolume;
		private static float volumeadj = 1.0f;

		private static float VolumeAdjustment
		{
			get { return volumeadj; }
			set
			{
				volumeadj = value;
				// Reapplies the stored music level so the new factor takes effect at once.
				MusicVolume = musicvolume;
			}
		}

        static Song loopsong;
        public static bool MusicReady = false;
        static bool fading = false;
        static TimeSpan fadeTime;
        static TimeSpan fadeTimeRemaining;
        /// <summary>
        /// Minimum gap between PlayMusic starts, enforced through delayLeft. At zero, every call
        /// passes the gate.
        /// </summary>
        static TimeSpan totalDelay = new TimeSpan(0, 0, 0);
        static TimeSpan delayLeft = TimeSpan.Zero;

        #endregion

        #region Setup

        static MusicManager()
        {
            // Initialize audio engine.

            try
            {
                // Only InvalidOperationException is caught. Any bank that failed to load stays
                // null, and PlaySound then returns null.
                audioEngine = new AudioEngine(Path.Combine(Global.gameProperties.content.RootDirectory,
                    "audio", "xact.xgs"));
                waveBank = new WaveBank(audioEngine, Path.Combine(Global.gameProperties.content.RootDirectory,
                    "audio", "Wave Bank.xwb"));
                soundBank = new SoundBank(audioEngine, Path.Combine(Global.gameProperties.content.RootDirectory,
                    "audio", "Sound Bank.xsb"));
                soundCatagory = audioEngine.GetCategory("Default");
            }
            catch (InvalidOperationException e)
            {
                Global.Log("Failed to load XACT content: " + e.Message);
            }

            // Runs after the try block, so MediaPlayer gets a volume even when XACT could not
            // load.
            MusicVolume = 1.0f;
            SoundVolume = 1.0f;

			addPlaylist = new List<Song>();
        }
        #endregion

        public static void PlayMusic(Song song, bool isRepeating) {
            revertFade();
            // MediaPlayer is stopped and the queued loop dropped before the delay check, so a call
            // refused by the gate leaves silence.
            MediaPlayer.Stop();
            loopsong = null;
            if (delayLeft <= TimeSpan.Zero) {
                MpPlay(song);
                MediaPlayer.IsRepeating = isRepeating;
                delayLeft = totalDelay;
                loopsong = null;
            }
        }

        public static void PlayMusic(List<Song> song) {
            revertFade();
            // With two or more songs, song[0] plays once and song[1] becomes the loop; later songs
            // are not used. A call refused by the gate changes nothing else.
            if (song.Count >= 2) {
                if (delayLeft <= TimeSpan.Zero) {
                    MpPlay(song[0]);
                    MediaPlayer.IsRepeating = false;
                    loopsong = song[1];
                    delayLeft = totalDelay;
                    return;
                }
            } else if (song.Count > 0) {
                PlayMusic(song[0], true);
                loopsong = null;
            }

        }
		static bool failed = false;

		public static void AddMusic(Song song)
		{
			// Null songs are skipped here. The list overload adds its elements as given.
			if (song != null) addPlaylist.Add(song);
		}

		public static void AddMusic(List<Song> songs)
		{
			addPlaylist.AddRange(songs);
		}

		private static List<Song> addPlaylist;

		public static void PlayMusic()
		{
			PlayMusic(addPlaylist);
			// The list is replaced with a new one, so the next batch starts empty.
			addPlaylist = new List<Song>();
		}

		public static bool CurrentSongIs(Song song)
		{
			// Compares the queue's active song by reference.
			return MediaPlayer.Queue.ActiveSong == song;
		}

		public static void PauseMusic()
		{
			MediaPlayer.Pause();
		}

		public static void ResumeMusic()
		{
			MediaPlayer.Resume();
		}

		/// <summary>
		/// Halves the music through volumeadj; resumeFromTemp sets it back to 1.
		/// </summary>
		public static void pauseToTemp() {
            VolumeAdjustment = 0.5f;
        }

		public static void resumeFromTemp() {
            VolumeAdjustment = 1f;
        }

		/// <summary>
		/// Only starts the fade. Update lowers the volume and leaves it at 0 when the time runs
		/// out.
		/// </summary>
		public static void fade(TimeSpan duration) {
            fadeTime = duration;
            fadeTimeRemaining = duration;
            fading = true;
        }

		public static void revertFade() {
            fading = false;
            // Restores the volume with volumeadj, so a halved volume from pauseToTemp is kept.
            MediaPlayer.Volume = musicvolume * volumeadj;
        }

		public static void Loop() {
            MediaPlayer.IsRepeating = true;
        }

		public static void Stop() {
            MediaPlayer.IsRepeating = false;
            MediaPlayer.Stop();
            // Clearing loopsong stops Update from starting a queued loop after this stop.
            loopsong = null;
        }



		public static Cue PlaySound(string sound)
		{
			if (soundBank == null)
			{
				return null;
			}
			// GetCue throws ArgumentException for an unknown name. The exception is caught and
			// turned into a null return, so callers must allow null.
			try
			{
				Cue result = soundBank.GetCue(sound);
				result.Play();
				return result;
			}
			catch (ArgumentException)
			{
				System.Console.WriteLine("Warning: XACT cue '" + sound + "' not found.");
				return null;
			}
		}

		public static Cue PlaySound(string sound, Vector2 position)
		{
			if (soundBank == null)
				return null;
			try
			{
				Cue cue = soundBank.GetCue(sound);
				// DistanceFromPlayer is the distance divided by 50 and clamped to 0..99. A
				// distance of 1000 gives 20, and any distance from 4950 on gives 99.
				cue.SetVariable("DistanceFromPlayer", MathHelper.Clamp(Global.gameState.player.getDistanceToPlayer(position) / 50f, 0f, 99f));
				cue.Play();
				return cue;
			}
			catch (ArgumentException)
			{
				System.Console.WriteLine("Warning: XACT cue '" + sound + "' not found.");
				return null;
			}
		}

		public static void Update(MyGameTime gameTime) {
            if (fading) {
                fadeTimeRemaining -= gameTime.ElapsedGameTime;
                if (fadeTimeRemaining < TimeSpan.Zero) {
                    fading = false;
                    fadeTimeRemaining = TimeSpan.Zero;
                }
                // The fade is linear. With a 2 s fade and 0.5 s gone, the volume is musicvolume *
                // 1.5 / 2. volumeadj is not applied while fading.
                MediaPlayer.Volume = musicvolume * ((float)fadeTimeRemaining.TotalMilliseconds/(float)fadeTime.TotalMilliseconds);
            }

            if (audioEngine != null)
                audioEngine.Update();

            // delayLeft is held at zero or above, so the gate opens once the delay has fully
            // elapsed.
            delayLeft -= gameTime.ElapsedGameTime;
            if (delayLeft < TimeSpan.Zero)
                delayLeft = TimeSpan.Zero;

            if (loopsong != null && delayLeft <= TimeSpan.Zero) {
                // The loop song starts only after MediaPlayer reports Stopped, and from then on it
                // repeats.
                if (MediaPlayer.State == MediaState.Stopped) {
                    MpPlay(loopsong);
                    loopsong = null;
                    MediaPlayer.IsRepeating = true;
                }
            }
        }

		private static void MpPlay(Song song)
		{
			// After the first InvalidOperationException every later play is skipped, so the
			// warning is posted only once.
			if (failed)
				return;
			try
			{
				MediaPlayer.Play(song);
			}
			catch (InvalidOperationException)
			{
				DorreLio.PlayerMessager.Post(new DorreLio.PlayerMessager.Message("Warning: Windows Media Player is not enabled, or no audio device connected. Game music cannot be played.", 0, false));
				failed = true;
			}
		}
    }
}
