using UnityEngine;

public static class Utils
{
    /// <summary>
    /// Does nothing; the default handler of CustomVideoPlayer.OnVideoCutsceneStateChanged.
    /// </summary>
    public static void EmptyAction(bool state)
    {
    }

    /// <summary>
    /// True with the given chance in percent, e.g. 1.5 is true about 3 times in 200.
    /// </summary>
    public static bool CanDoWithChance(float percent)
    {
        return Random.Range(0f, 100f) < percent;
    }
}
