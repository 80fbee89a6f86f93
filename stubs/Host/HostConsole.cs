// The host's console: the player's commands read a line each, the screen's changes written after
// each command has run one second of game time (the log goes to standard error).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace UnityHost
{
    /// <summary>
    /// Turns text commands into calls on Host, then runs game time through Settle: one second by
    /// default, or the seconds a wait command gives. Settle compares Host.Screen with the snapshot
    /// kept from the last call. After a scene change it prints the whole screen; otherwise it
    /// prints only lines gone (-) and lines new (+). Without removes one match per line, so
    /// repeated identical lines are counted. The show command clears the snapshot, so the next diff
    /// lists every line as new.
    /// </summary>
    public class HostConsole
    {
        public const string COMMANDS =
            "click NAME | select NAME | type NAME TEXT | key KEY | press ACTION | drag X,Y X,Y ... | " +
            "pause | resume | wait SECONDS | show | quit";

        List<string> _screen = new List<string>();
        string _scene;

        /// <summary>Runs the first scene for a second and prints it, then a command a line.</summary>
        public void Run(string firstScene, TextReader input, TextWriter output)
        {
            output.Write(Start(firstScene));
            string line;
            while (!Host.HasQuit && (line = input.ReadLine()) != null)
                output.Write(Execute(line));
            UnityEngine.Debug.writer.WriteLine("[host] " + Host.Errors + " errors logged, " + Host.Exceptions + " of them exceptions");
        }

        /// <summary>Loads the first scene, runs it for a second and returns the screen.</summary>
        public string Start(string firstScene)
        {
            Host.Start(firstScene);
            return Settle(1);
        }

        /// <summary>Carries out one command and returns what it changed on the screen.</summary>
        public string Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                return string.Empty;
            string[] words = line.Split(' ', 2);
            string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
            float seconds = 1;
            string problem = null;
            switch (words[0])
            {
                case "click":
                case "select":
                    GameObject target = Host.Find(rest);
                    if (target == null)
                        problem = "nothing named " + rest + " is on the screen";
                    else if (words[0] == "click")
                        Host.Click(target);
                    else
                        Host.Select(target);
                    break;
                case "type":
                    string[] parts = rest.Split(' ', 2);
                    GameObject field = Host.Find(parts[0]);
                    if (field == null)
                        problem = "nothing named " + parts[0] + " is on the screen";
                    else
                        Host.Type(field, parts.Length > 1 ? parts[1] : string.Empty);
                    break;
                case "key":
                    if (Enum.TryParse(rest, out KeyCode key))
                        Host.Key(key);
                    else
                        problem = "no key named " + rest;
                    break;
                case "press":
                    Host.Press(rest);
                    break;
                case "drag":
                    Host.Drag(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(point =>
                    {
                        string[] xy = point.Split(',');
                        return new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
                    }));
                    break;
                case "pause":
                case "resume":
                    Host.Pause(words[0] == "pause");
                    break;
                case "wait":
                    seconds = float.Parse(rest, CultureInfo.InvariantCulture);
                    break;
                case "show":
                    _screen = new List<string>();
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    problem = "unknown command; the commands are: " + COMMANDS;
                    break;
            }
            return "> " + line + "\n" + (problem != null ? "  (" + problem + ")\n" : string.Empty) + Settle(seconds);
        }

        /// <summary>Runs the game for the given seconds and describes how the screen changed: the
        /// whole screen under the scene's name after a scene change, else the lines gone (-) and new (+).</summary>
        string Settle(float seconds)
        {
            Host.Run(seconds);
            if (Host.HasQuit)
                return "== the game has quit ==\n";
            List<string> screen = Host.Screen();
            var text = new System.Text.StringBuilder();
            if (Host.SceneName != _scene)
            {
                _scene = Host.SceneName;
                text.Append("== " + _scene + " ==\n");
                foreach (string shown in screen)
                    text.Append("  " + shown + "\n");
            }
            else
            {
                foreach (string gone in Without(_screen, screen))
                    text.Append("- " + gone + "\n");
                foreach (string added in Without(screen, _screen))
                    text.Append("+ " + added + "\n");
            }
            _screen = screen;
            return text.ToString();
        }

        static List<string> Without(List<string> lines, List<string> others)
        {
            var left = new List<string>(others);
            var result = new List<string>();
            foreach (string line in lines)
                if (!left.Remove(line))
                    result.Add(line);
            return result;
        }
    }
}
