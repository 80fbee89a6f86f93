/*
 * Holds a chat bubble's contents and sender image for PhoneDisplay's duplicate checks.
 */
using LongStory.App;
using LongStory.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace LongStory.UI
{
    public class PhoneMessage : MonoBehaviour
    {
        public string messageContents;
        public RawImage senderImage;
    }
}
