/*
 * Fades one AudioSource between two volumes using a LeanTween value tween and destroys itself when
 * the tween reaches its end; when muted it jumps straight to silence. SetSource must be called
 * before Fade.
 */
using UnityEngine;

namespace LongStory.Audio
{
	public class SourceFader : MonoBehaviour
	{
		private AudioSource _audio;

		public void SetSource(AudioSource in_source)
		{
			_audio = in_source;
		}

		public void Fade(bool in_mute, float in_startVolume, float in_endVolume, float in_duration)
		{
			AudioManager.SetVolumeForSource(_audio, in_endVolume);

			if (in_mute)
			{
				_audio.volume = 0;
				Destroy(this);
				return;
			}

			_audio.volume = in_startVolume;
			LeanTween.value(gameObject, TweenAudioSourceVolume, in_startVolume, in_endVolume, in_duration);
		}

		private void TweenAudioSourceVolume(float in_value, float in_ratio)
		{
			_audio.volume = in_value;

			if (in_ratio >= 1)
			{
				Destroy(this);
			}
		}
	}
}
