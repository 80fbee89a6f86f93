using LongStory.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace LongStory.UI
{
    public class PlaySFXOnClick : MonoBehaviour
    {
        [Header("Configuration")]
        [Tooltip("The sound effect to play.")]
        public AudioClip sfx;

        private Button _button;

        private void Awake ()
        {
            _button = GetComponent<Button>();
        }

        private void Start ()
        {
            _button.onClick.AddListener(PlaySound);
        }

        private void PlaySound()
        {
            // The enabled check prevents the sound from piping through when the button is enabled but the containing group is not
            if (_button.enabled && _button.IsActive())
                AudioManager.instance.sfx.PlayOneShot(sfx);
        }
    }
}
