using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Tests
{
    /// <summary>
    /// The game run in the test process, once (its singletons are static), loaded as the player
    /// loads it, with its own prefs file. The pure rules are tested against it.
    /// </summary>
    public static class InProcessGame
    {
        static bool s_Started;

        public static void Start()
        {
            if (s_Started)
            {
                return;
            }
            s_Started = true;
            PlayerPrefs.path = Path.GetTempFileName();
            UnityEngine.Random.InitState(7);
            IOSStore.Use(typeof(IOSIAP).Assembly);
            Player.Scenes.Register();
            SceneManager.LoadScene("Load");
            Engine.Run(5);
        }
    }
}
