/*
 * Keeps one master volume applied to Unity's AudioListener and the FMOD root bus, and plays
 * one-shot clips through a shared AudioSource.
 */
using CyneVik.Utils;
using UnityEngine;

public class AudioManager : SimpleSingleton<AudioManager>
{
    [Header("Sounds")]
    public AudioSource
        audioSource;

    public AudioClip trashItemDropClip;
    public AudioClip hookItem, clickUIClip, takeItemClip, chahgeItemHandClip;

    private FMOD.Studio.Bus allBusSfx;

    public float Volume
    {
        get => PlayerPrefsX.GetFloat("Volume", 1f);
        set
        {
            PlayerPrefsX.SetFloat("Volume", value);
            AudioListener.volume = value;
            allBusSfx.setVolume(value);
        }
    }

    /// <summary>
    /// Applies a volume without saving it, so reading it back returns the saved value, not the
    /// applied one.
    /// </summary>
    public float DontSaveVolume
    {
        get => PlayerPrefsX.GetFloat("Volume", 1f);
        set
        {
            AudioListener.volume = value;
            allBusSfx.setVolume(value);
        }
    }

    protected void Awake()
    {
        // Fetched before Volume is set, because the setter calls setVolume on this bus.
        allBusSfx = FMODUnity.RuntimeManager.GetBus("bus:/");
        Volume = PlayerPrefsX.GetFloat("Volume", 1);
    }

    public void PlaySound(AudioClip clip)
    {
        audioSource.PlayOneShot(clip);
    }

    public void PlayUIClick()
    {
        audioSource.PlayOneShot(clickUIClip);

    }
}
