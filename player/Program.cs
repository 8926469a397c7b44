using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The Unity player's part: loads scene "Load" as a built game does, then reads commands from
    /// standard input, feeds input and time to the frame loop and prints the screen as text.
    /// </summary>
    public static class Program
    {
        const string Usage = "usage: Player [--mobile] [--seed N] [--prefs FILE]";

        public static int Main(string[] args)
        {
            int seed = 0;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--mobile":
                        Application.isMobilePlatform = true;
                        break;
                    case "--seed" when i + 1 < args.Length:
                        seed = int.Parse(args[++i], CultureInfo.InvariantCulture);
                        break;
                    case "--prefs" when i + 1 < args.Length:
                        PlayerPrefs.path = args[++i];
                        break;
                    default:
                        Console.Error.WriteLine(Usage);
                        return 2;
                }
            }
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Console.Out.Flush();
            UnityEngine.Random.InitState(seed);
            IOSStore.Use(typeof(IOSIAP).Assembly);
            Scenes.Register();
            SceneManager.LoadScene("Load");
            Engine.Step(Engine.frameTime);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                if (words[0] == "quit")
                {
                    break;
                }
                try
                {
                    Console.Out.Write(Command(words));
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
                {
                    Console.Out.WriteLine("error: " + line.Trim() + ": " + e.Message);
                }
                Console.Out.Flush();
            }
            PlayerPrefs.Save();
            return 0;
        }

        static float Number(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        static string Command(string[] w)
        {
            int finger = 0;
            switch (w[0])
            {
                case "down":
                case "move":
                    var point = new Vector2(Number(w[1]), Number(w[2]));
                    finger = w.Length > 3 ? int.Parse(w[3], CultureInfo.InvariantCulture) : 0;
                    if (Application.isMobilePlatform)
                    {
                        Input.SetTouch(finger, point);
                    }
                    else
                    {
                        Input.SetMouse(true, point);
                    }
                    Engine.Step(Engine.frameTime);
                    return string.Empty;
                case "up":
                    finger = w.Length > 1 ? int.Parse(w[1], CultureInfo.InvariantCulture) : 0;
                    if (Application.isMobilePlatform)
                    {
                        Input.ReleaseTouch(finger);
                    }
                    else
                    {
                        Input.SetMouse(false, Input.mousePosition);
                    }
                    Engine.Step(Engine.frameTime);
                    return string.Empty;
                case "click":
                    GameObject pressed = GameObject.Find(w[1]);
                    Button button = pressed == null ? null : pressed.GetComponent<Button>();
                    if (button == null)
                    {
                        return "no active button " + w[1] + "\n";
                    }
                    Engine.Post(button.Press);
                    Engine.Step(Engine.frameTime);
                    return string.Empty;
                case "wait":
                    Engine.Run(Number(w[1]));
                    return string.Empty;
                case "state":
                    return ScreenText.Describe();
                default:
                    return "unknown command " + w[0] + " (down, move, up, click, wait, state, quit)\n";
            }
        }
    }
}
