// Stand-in for the ClockStone Audio Toolkit's AudioController (an asset-store package not available
// here): nothing sounds; it keeps the ids played, in order, and the category volumes.
using System.Collections.Generic;

public static class AudioController
{
    static readonly object s_Lock = new object();
    static readonly List<string> s_Pending = new List<string>();
    static readonly Dictionary<string, float> s_CategoryVolumes = new Dictionary<string, float>();

    public static void Play(string audioID)
    {
        lock (s_Lock)
        {
            s_Pending.Add(audioID);
        }
    }

    public static void SetCategoryVolume(string category, float volume)
    {
        lock (s_Lock)
        {
            s_CategoryVolumes[category] = volume;
        }
    }

    /// <summary>A category's volume; 1 until set.</summary>
    public static float GetCategoryVolume(string category)
    {
        lock (s_Lock)
        {
            float v;
            return s_CategoryVolumes.TryGetValue(category, out v) ? v : 1f;
        }
    }

    /// <summary>For the player: the ids played since the last call, in order.</summary>
    public static List<string> TakePlayed()
    {
        lock (s_Lock)
        {
            var result = new List<string>(s_Pending);
            s_Pending.Clear();
            return result;
        }
    }
}
