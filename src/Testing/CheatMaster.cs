using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LongStory.Testing
{
    /// <summary>
    /// Hidden debug commands entered by dragging through screen quadrants in a set order.
    /// </summary>
    public class CheatMaster : MonoBehaviour
    {
        private struct QuadCommands
        {
            public String pattern;
            public Action action;
            public String description;
        }
        private List<QuadCommands> _cheats = new List<QuadCommands>();
        /// <summary>
        /// Starts at int.MaxValue so the first AddCommand sets the real minimum.
        /// </summary>
        private int _shortestPattern = int.MaxValue;
        private string _trackedInput = string.Empty;
        private int _lastQuadrant = -1;
        private float _showCommandsUntil = -1;

        //Reserved pattern that shows all commands
        const string SHOW_ALL_COMMANDS = "231023102310";

        private float _screenHalfWidth;
        private float _screenHalfHeight;
        private int _longestPattern;

        //After the reserved commands are added, we check to prevent anyone from choosing a reserved pattern.
        private bool _checkForReservedCommands;

        [Header("Debug")]

        //Outputs the current pattern as it's typed in the console
        public bool outputTrackedInput;

        void Awake()
        {
            AddCommand(SHOW_ALL_COMMANDS, ShowAllCommands, "Show all commands [Reserved] ");

            // The reversed pattern is registered as well, so either drag direction opens the list;
            // it is added before the reserved check is switched on.
            AddCommand(string.Concat(SHOW_ALL_COMMANDS.Reverse().ToArray()), ShowAllCommands, "Show all commands [Reserved] ");
            _checkForReservedCommands = true;
        }
        void Update()
        {
            _screenHalfWidth = Screen.width * 0.5f;
            _screenHalfHeight = Screen.height * 0.5f;

            //Act as if the touch occured in the screen's center
            Vector2 screenCenter = new Vector2(_screenHalfWidth, _screenHalfHeight);
            Vector2 screenCorner = Vector2.zero;

            //Diagonal distance
            float distanceCenterToCorner = Vector2.Distance(screenCenter, screenCorner);

            //A distance from the center 
            float distanceMouseToCenter = Vector2.Distance(Input.mousePosition, screenCenter);

            //If the player is pressing the mouse down
            if (Input.GetMouseButton(0))
            {
                //Check which screen quadrant the player return 0, 1, 2, or 3
                int quad = GetQuadrantForPosition(Input.mousePosition);
                // A touch exactly on the right or top edge divides to 2, which gives an
                // out-of-range quadrant that is ignored.
                if (quad < 0 || quad > 3)
                    return;

                //If the input quadrant is within the same quadrant as last time, ignore it, only add the new quadrants to _trackedInput
                if (_lastQuadrant == quad)
                    return;

                //Don't count the input if it's less than .2 the distance from the center than the distance from the center to a corner. 
                //This is helpful because it prevents counting screen quadrants when the player never actually dragged to a new quadrant.
                if (distanceMouseToCenter < distanceCenterToCorner * .2f)
                    return;

                _lastQuadrant = quad;
                _trackedInput += quad;

                if (outputTrackedInput)
                    Debug.Log("Tracked Output: " + _trackedInput);

                foreach (var cheat in _cheats)
                {
                    // Every start position and every length in [shortest, longest] is tested, so a
                    // pattern matches anywhere in the tracked input.
                    for (int i = 0; i < _trackedInput.Length; i++)
                    {
                        //We need to test different length _trackedInput slices, because some cheats are longer than others. 
                        for (int k = _shortestPattern; k <= _longestPattern; k++)
                        {
                            //if the slice runs past the end of the input, skip it.
                            if (i + k > _trackedInput.Length)
                                continue;

                            string patternTest = _trackedInput.Substring(i, k);
                            if (cheat.pattern == patternTest)
                            {
                                //Check which pattern it is and act accordingly.

                                cheat.action();

                                // Clearing the input after a match keeps the same command from
                                // firing again on the next quadrant.
                                _trackedInput = string.Empty;
                            }
                        }
                    }
                }
            }
            //Reset the last selected quad if the player releases the mouse.
            else if (Input.GetMouseButtonUp(0))
            {
                _lastQuadrant = -1;

                //Erase the input every time the player lifts the left mouse button. This forces the player to do one super long input rather than rapid sucessions.
                _trackedInput = string.Empty;
            }
        }

        void OnGUI()
        {
            if (Time.time > _showCommandsUntil)
                return;

            DisplayQuadrants();
            DisplayAllCommandsOnScreen();
        }

        private void DisplayQuadrants()
        {
            GUIStyle gui = new GUIStyle();
            gui.fontSize = 150;

            const float previewOffset = 150;

            for (int i = 0; i < 4; i++)
            {
                // Odd indices sit on the right edge and indices 0 and 1 at the top, each pulled
                // inward by 150 pixels.
                float x = ((i % 2) * Screen.width) - ((i % 2) * previewOffset);
                float y = ((1 - (i / 2)) * Screen.height) - ((1 - (i / 2)) * previewOffset);

                //Label the quadrants
                GUI.Label(new Rect(x, y, 100, 100), string.Empty + i, gui);
            }
        }

        private void DisplayAllCommandsOnScreen()
        {
            GUIStyle gui = new GUIStyle();
            gui.fontSize = 34;
            float vertOffset = 25;
            float height = 50;
            // Columns are eighths of the screen width: the pattern spans eighths 1 to 3 and the
            // description eighths 4 to 7.
            float width = Screen.width / 8;
            float totalVertOffset = height + 15;
            float patternQuotientWidthEstimation = gui.fontSize * 15;


            //Create a texture to make the background of the commands
            Texture2D texture = new Texture2D((int)patternQuotientWidthEstimation, (int)height, TextureFormat.RGB24, false);

            int i = 0;
            // Drawn newest first, so the reserved commands come last.
            for (int k = _cheats.Count - 1; k >= 0; k--)
            {
                Rect left = new Rect(width * 1, vertOffset + i * totalVertOffset, width * 2, height);
                Rect right = new Rect(width * 4, vertOffset + i * totalVertOffset, width * 3, height);

                //Draw the background behind the text
                GUI.Label(left, texture);
                GUI.Label(right, texture);

                //Text
                GUI.Label(left, _cheats[k].pattern, gui);
                GUI.Label(right, _cheats[k].description, gui);
                i++;
            }

            // Made anew on every GUI pass, so it goes at the end of the frame.
            Destroy(texture);
        }

        public void AddCommand(string in_pattern, Action in_handler, string in_description)
        {
            // Only the forward pattern is checked; the reversed one is not.
            if (in_pattern == SHOW_ALL_COMMANDS && _checkForReservedCommands)
            {
                Debug.LogError("CheatMaster - pattern is reserved, choose another: " + SHOW_ALL_COMMANDS);
                return;
            }

            QuadCommands q;
            q.pattern = in_pattern;
            q.action = in_handler;
            q.description = in_description;
            _cheats.Add(q);

            if (in_pattern.Length > _longestPattern)
                _longestPattern = in_pattern.Length;

            if (in_pattern.Length < _shortestPattern)
                _shortestPattern = in_pattern.Length;
        }

        /// <summary>
        /// Gets the quadrant where the input was given.  
        /// </summary>
        /*  ⚀ | ⚁
            -------
            ⚂ | ⚃*/
        private int GetQuadrantForPosition(Vector2 in_position)
        {
            int quadrant = -1;

            //Horizontal can be 1 or 0; -------------------  | Vert |
            int horizontal = (int)(in_position.x / _screenHalfWidth);

            //Vertical can be 1 or 0, therefore we multiply by two  -  -  -  -  -  -  -  -   
            int vertical = (int)(in_position.y / _screenHalfHeight);

            // Mouse y grows upward, so 0 and 1 are the bottom half: at 1920x1080, (1500, 900)
            // gives 1 + 1*2 = 3.
            quadrant = horizontal + (vertical * 2);

            return quadrant;
        }

        private void ShowAllCommands()
        {
            // The quadrant labels and command list stay on screen for 10 seconds.
            _showCommandsUntil = Time.time + 10.0f;
        }
    }
}
