/*
 * Names of the four prefabs used for sent and received text and image messages in Phone Mode,
 * edited in the inspector and stored as strings rather than prefab references.
 */
using UnityEngine;

namespace LongStory.Configuration
{
	[CreateAssetMenu(fileName = "ProjectLayout", menuName = "Northwind VN Configuration/Project Layout")]
	public class ProjectLayout : ScriptableObject
	{
		[Header("Prefabs"),]
		[Tooltip("The prefab corresponding to a sent text message in Phone Mode.")]
		public string               phoneMessageSentPrefab;
		[Tooltip("The prefab corresponding to a received text message in Phone Mode.")]
		public string               phoneMessageReceivedPrefab;
		[Tooltip("The prefab corresponding to a sent image message in Phone Mode.")]
		public string               phoneImageSentPrefab;
		[Tooltip("The prefab corresponding to a received image message in Phone Mode.")]
		public string               phoneImageReceivedPrefab;
	}
}
