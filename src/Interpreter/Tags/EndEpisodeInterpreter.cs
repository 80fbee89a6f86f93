/*
 * Ends the episode without reading the tag's content. It logs the episode as completed, resets
 * episode progress, silences audio and loads the EndEpisode scene.
 */
using System.Xml;
using LongStory.Audio;
using LongStory.Serialization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace LongStory.Interpreter.Tags
{
    public class EndEpisodeInterpreter : MonoBehaviour
    {
        public static void InterpretTag(XmlNode in_node)
        {
            SaveFile.LogCurrentEpisodeCompleted();
            SaveFile.ResetEpisode();
            AudioManager.instance.SilenceAudio();
            SceneManager.LoadScene("EndEpisode");
        }
    }
}
