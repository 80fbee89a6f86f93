/*
 * Plays music and sound effects through three AudioSources on one persistent object. Names are
 * lowercased and sorted using the Sound configuration: effects play at once on the sfx source.
 * Music moves between fading in from silence, fading out to silence, and a crossfade that swaps
 * the music and crossfade sources. Each fade adds a new SourceFader component to this object, and
 * that fader reports its target volume back through SetVolumeForSource. In the Game scene, every
 * non-effect name is also stored in SaveFile.CurrentMusic so that PlayLastGameAudio can resume it.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

using LongStory.App;
using LongStory.Configuration;
using LongStory.Serialization;
using LongStory.Utils;

namespace LongStory.Audio
{
	public class AudioManager : MonoBehaviour
	{
		/// <summary>
		/// Target volume for each registered source, shared across instances; seeded with each
		/// source's inspector volume in Start and updated by faders.
		/// </summary>
		static readonly Dictionary<AudioSource, float> VOLUMES_BY_SOURCE = new Dictionary<AudioSource, float>();
        
        #region Members
        [Header("Singleton")]
        [Tooltip("Set programmatically, for use only via code.")]
        public static AudioManager instance;

        [Header("Audio References")]
        [Tooltip("Audio source for primary music playback.  Volume should be 1.")]
        public AudioSource music;

        [Tooltip("Audio source used to crossfade between two tracks.  Volume should be 0.")]
        public AudioSource audioSourceForMusicCrossfading;

		[Tooltip("Audio source used for sound effects.  Volume should be 1.")]
        public AudioSource sfx;

        private string _currentlyPlayingMusicFilename;
        #endregion

        #region Mono Overrides
        /// <summary>
        /// The first instance becomes the singleton and survives scene loads; any later one removes
        /// only this component and leaves its GameObject in place.
        /// </summary>
        private void Awake()
        {
            if (!instance)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                Destroy(this);
            }
        }
        
        private void Start()
        {
            AddSoundSource(music);
            AddSoundSource(sfx);
            AddSoundSource(audioSourceForMusicCrossfading);
        }
        
        private void OnDestroy()
        {
            RemoveSoundSource(music);
            RemoveSoundSource(sfx);
            RemoveSoundSource(audioSourceForMusicCrossfading);
        }
        #endregion
        
        #region Public Methods
		public void PlayLastGameAudio()
		{
			PlayAudio(SaveFile.CurrentMusic);
        }
		
        public void SilenceAudio()
        {
            FadeMusicOutToSilence();
        }

        /// <summary>
        /// Example: with "theme" playing, "none" fades the music out and clears the current name,
        /// and a later "theme" then fades in from silence. Asking for the track already playing
        /// does nothing. An empty name shows an error and plays nothing.
        /// </summary>
        public void PlayAudio(string in_name)
        {
            if (string.IsNullOrEmpty(in_name))
            {
                SharedUI.DisplayError("Tried to play empty music title.");
            }
            else
            {
                in_name = in_name.ToLower();

                // Recorded even for the same track, so it runs before any branching.
                UpdateCurrentMusicInGameMode(in_name);

                // Effects never change _currentlyPlayingMusicFilename, so they play over the music
                // without interrupting it.
                if (Sound.IsSoundFileSFX(in_name))
                {
                    sfx.clip = Resources.Load<AudioClip>("audio/" + in_name);
                    sfx.Play();
                }
                else if (_currentlyPlayingMusicFilename != in_name)
                {
                    if (!string.IsNullOrEmpty(_currentlyPlayingMusicFilename))
                    {
                        if (in_name == Sound.NO_MUSIC)
                        {
                            FadeMusicOutToSilence();
                        }
                        else
                        {
                            FadeOldMusicToNewMusic(in_name);
                        }
                    }
                    else
                    {
                        if (in_name != Sound.NO_MUSIC)
                        {
                            FadeMusicInFromSilence(in_name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sources that were not registered in Start are ignored rather than added.
        /// </summary>
        public static void SetVolumeForSource(AudioSource in_source, float in_volume)
        {
            if (VOLUMES_BY_SOURCE.ContainsKey(in_source))
                VOLUMES_BY_SOURCE[in_source] = in_volume;
        }
        #endregion

        #region Private Methods
        private static void AddSoundSource(AudioSource in_source)
        {
            if (!VOLUMES_BY_SOURCE.ContainsKey(in_source))
                VOLUMES_BY_SOURCE.Add(in_source, in_source.volume);
        }

        private static void RemoveSoundSource(AudioSource in_source)
        {
            VOLUMES_BY_SOURCE.Remove(in_source);
        }

        private void UpdateCurrentMusicInGameMode(string in_name)
        {
            // A sound effect is not music: it leaves the current music as it was.
            if (SceneManager.GetActiveScene().name == "Game" && !Sound.IsSoundFileSFX(in_name))
            {
                SaveFile.CurrentMusic = in_name;
            }
        }
        
        private void FadeMusicInFromSilence(string in_name)
        {
            music.clip = Resources.Load<AudioClip>("audio/" + in_name);
            music.volume = 0;
            music.Play();
            
            SourceFader fader = gameObject.AddComponent<SourceFader>();
            fader.SetSource(music);
            // Duration is fixed at one second here; when muted, the fader sets the volume to 0 at
            // once instead.
            fader.Fade(Settings.Mute, 0, 1, 1f);
            
            _currentlyPlayingMusicFilename = in_name;
        }
        
        private void FadeMusicOutToSilence()
        {
            SourceFader fader = gameObject.AddComponent<SourceFader>();
            fader.SetSource(music);
            fader.Fade(Settings.Mute, 1, 0, 1f);
            
            _currentlyPlayingMusicFilename = string.Empty;
        }
        
        /// <summary>
        /// After the crossfade the two sources swap roles, so `music` always names the source
        /// fading in and the next crossfade fades it out. A clip already loaded under the same name
        /// is reused rather than loaded again.
        /// </summary>
        private void FadeOldMusicToNewMusic(string in_name)
        {
            AudioSource audioSourceFromFadingOut = music;
            AudioSource audioSourceFromFadingIn = audioSourceForMusicCrossfading;
            
            if (audioSourceFromFadingIn.clip == null || audioSourceFromFadingIn.clip.name != in_name)
            {
                audioSourceFromFadingIn.clip = Resources.Load<AudioClip>("audio/" + in_name);
            }
            
            audioSourceFromFadingIn.volume = 0;
            audioSourceFromFadingIn.Play();
            
            SourceFader newFader = gameObject.AddComponent<SourceFader>();
            newFader.SetSource(audioSourceFromFadingIn);
            newFader.Fade(Settings.Mute, 0, 1, 1f);
            
            SourceFader oldFader = gameObject.AddComponent<SourceFader>();
            oldFader.SetSource(audioSourceFromFadingOut);
            oldFader.Fade(Settings.Mute, 1, 0, 1f);
            
            music = audioSourceFromFadingIn;
            audioSourceForMusicCrossfading = audioSourceFromFadingOut;
            
            _currentlyPlayingMusicFilename = in_name;
		}
		#endregion
	}
}
