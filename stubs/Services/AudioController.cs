// Stand-in for ClockStone's Audio Toolkit AudioController: nothing sounds; calls print and the current music is remembered.
using UnityEngine;

public class AudioController : MonoBehaviour
{
    private static bool musicEnabled = true;
    private static string music;

    public static void PlayMusic(string audioID, float volume, float delay, float startTime)
    {
        Debug.Log("Audio: music " + audioID + (musicEnabled ? "" : " (music off)"));
        music = musicEnabled ? audioID : null;
    }

    public static void EnableMusic(bool enabled)
    {
        Debug.Log("Audio: music " + (enabled ? "on" : "off"));
        musicEnabled = enabled;
        if (!enabled)
            music = null;
    }

    /// <summary>
    /// Only music is tracked here, so a sound started by Play reads false, unlike the toolkit.
    /// </summary>
    public static bool IsPlaying(string audioID)
    {
        return audioID == music;
    }

    public static void Play(string audioID)
    {
        Debug.Log("Audio: play " + audioID);
    }
}
