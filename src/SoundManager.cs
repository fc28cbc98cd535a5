/*
 * Wraps AudioController for music and keeps an inspector-filled list of sound effect names, so a
 * name can be turned into its index and back. Both static lookups run Init first, which reapplies
 * the saved music option.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : SingletonLocal<SoundManager>
{
    public AudioController audioController;

    [SerializeField]
    public List<string> sfxNameList = new List<string>();

    private void Start()
    {
        DontDestroyOnLoad(this);
    }

    public void Init()
    {
        AudioController.EnableMusic(SingletonLocal<GameDataManager>.Instance.optionInfo.IsMusic);
    }

    public void EnableMusic()
    {
        
    }

    public void PlayMusic(string _name)
    {
        AudioController.PlayMusic(_name, 1f, 0f, 0f);
    }

    /// <summary>
    /// Returns the index of the first matching name, or -1 for a null, empty or unknown name.
    /// </summary>
    public static int GetSfxNameIndex(string _name)
    {
        SingletonLocal<SoundManager>.Instance.Init();

        if (string.IsNullOrEmpty(_name))
        {
            return -1;
        }

        for (int i = 0; i < SingletonLocal<SoundManager>.Instance.sfxNameList.Count; ++i)
        {
            if (SingletonLocal<SoundManager>.Instance.sfxNameList[i] == _name)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the name at _index, or an empty string when the index is out of range, including
    /// negative values.
    /// </summary>
    public static string GetSfxNameString(int _index)
    {
        SingletonLocal<SoundManager>.Instance.Init();
        for (int i = 0; i < SingletonLocal<SoundManager>.Instance.sfxNameList.Count; ++i)
        {
            if (i == _index)
            {
                return SingletonLocal<SoundManager>.Instance.sfxNameList[i];
            }
        }

        return string.Empty;
    }
}
