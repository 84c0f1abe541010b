/*
 * Sets and reads volume parameters exposed by name on one AudioMixer. Only the SFX and BGM setters
 * raise OnLevelChange, passing the parameter name and new level so listeners can tell the two
 * apart.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using System;

public class MixLevels : MonoBehaviour
{
    public static string paramENV_SFX = "envSfxVolume";
    public static string paramSFX = "sfxVolume";
    public static string paramBGM = "bgmVolume";
    public static string paramBGMItem = "bgmItemVolume";

    public AudioMixer masterMixer;

    public event Action<string, float> OnLevelChange;

    /// <summary>
    /// The environment SFX and item BGM setters change the mixer without notifying listeners.
    /// </summary>
    public void SetEnvSFXVolume(float level)
    {
        masterMixer.SetFloat(paramENV_SFX, level);
    }

    public void SetBgmItemVolume(float level)
    {
        masterMixer.SetFloat(paramBGMItem, level);
    }

    public void SetSFXLevel(float level)
    {
        masterMixer.SetFloat(paramSFX, level);

        if(OnLevelChange != null)
        {
            OnLevelChange(paramSFX, level);
        }
    }

    public void SetBGMLevel(float level)
    {
        masterMixer.SetFloat(paramBGM, level);

        if (OnLevelChange != null)
        {
            OnLevelChange(paramBGM, level);
        }
    }

    public float GetSFXLevel()
    {
        float result = 0;
        masterMixer.GetFloat(paramSFX, out result);
        return result;
    }

    public float GetBGMLevel()
    {
        float result = 0;
        masterMixer.GetFloat(paramBGM, out result);
        return result;
    }
}
