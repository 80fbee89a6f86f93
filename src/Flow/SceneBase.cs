/*
 * Scene script base that hides the debug tool on Awake and sets the initial gamepad selection;
 * debugTool must be assigned.
 */
using UnityEngine;

namespace LongStory.Flow
{
    public class SceneBase : NavigationBase
    {
        [Header("Scene Base References")]
        [Tooltip("Top-Level game object in the debug tool hierarchy.")]
        public GameObject debugTool;

        protected void Awake()
        {
            debugTool.SetActive(false);
            SetFirstSelectable();
        }
    }
}
