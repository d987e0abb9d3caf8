/*
 * Plays effect clips and looping background music through two AudioSources created in Awake, fades
 * the music volume over time, and stores the mute choice in PlayerPrefs. Every effect shares one
 * source, so starting an effect stops the one playing, while the music has its own source. The
 * Mute getter reads the stored value each time, and the setter applies it to both sources and
 * saves it.
 */
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{
    private const string PlayerPrefsKeyMute = "PlayerPrefsKeyMute";
    /// <summary>
    /// Values stored under PlayerPrefsKeyMute; a missing key reads as Unmuted.
    /// </summary>
    private const int Muted = 1;
    private const int Unmuted = 0;

    /// <summary>
    /// Each value selects a clip in play; BackgroundMusic goes to the music source and every other
    /// value to the effect source.
    /// </summary>
    public enum Sound
    {
        BlockStack1,
        BlockStack2,
        BlockStack3,
        BlockStack4,
        BlockStack5,
        BlockStack6,
        BlockStack7,
        BlockStack8,
        BlockStack9,
        BlockStack10,
        BlockStack11,
        BlockStack12,
        ButtonClick,
        BlockChange,
        BackgroundMusic
    }


    [SerializeField] private AudioClip blockStack1;
    [SerializeField] private AudioClip blockStack2;
    [SerializeField] private AudioClip blockStack3;
    [SerializeField] private AudioClip blockStack4;
    [SerializeField] private AudioClip blockStack5;
    [SerializeField] private AudioClip blockStack6;
    [SerializeField] private AudioClip blockStack7;
    [SerializeField] private AudioClip blockStack8;
    [SerializeField] private AudioClip blockStack9;
    [SerializeField] private AudioClip blockStack10;
    [SerializeField] private AudioClip blockStack11;
    [SerializeField] private AudioClip blockStack12;
    [SerializeField] private AudioClip buttonClick;
    [SerializeField] private AudioClip blockChange;
    [SerializeField] private AudioClip backgroundMusic;

    private AudioSource effectSound;
    private AudioSource backgroundSound;

    protected SoundManager()
    {
    }

    public void Awake()
    {
        // The sources are created here, so play, the fade and Mute can only be used after Awake
        // has run.
        effectSound = gameObject.AddComponent<AudioSource>();
        effectSound.loop = false;
        effectSound.playOnAwake = false;

        backgroundSound = gameObject.AddComponent<AudioSource>();
        backgroundSound.loop = true;
        backgroundSound.playOnAwake = false;

        // Reads the saved preference and writes it back, which applies it to the new sources and
        // also saves PlayerPrefs.
        Mute = Mute;
    }

    public void play(Sound sound)
    {
        // Each case swaps the clip on its source and plays it from the beginning.
        switch (sound)
        {
            case Sound.BlockStack1:
                effectSound.clip = blockStack1;
                effectSound.Play();
                break;

            case Sound.BlockStack2:
                effectSound.clip = blockStack2;
                effectSound.Play();
                break;

            case Sound.BlockStack3:
                effectSound.clip = blockStack3;
                effectSound.Play();
                break;

            case Sound.BlockStack4:
                effectSound.clip = blockStack4;
                effectSound.Play();
                break;

            case Sound.BlockStack5:
                effectSound.clip = blockStack5;
                effectSound.Play();
                break;

            case Sound.BlockStack6:
                effectSound.clip = blockStack6;
                effectSound.Play();
                break;

            case Sound.BlockStack7:
                effectSound.clip = blockStack7;
                effectSound.Play();
                break;

            case Sound.BlockStack8:
                effectSound.clip = blockStack8;
                effectSound.Play();
                break;

            case Sound.BlockStack9:
                effectSound.clip = blockStack9;
                effectSound.Play();
                break;

            case Sound.BlockStack10:
                effectSound.clip = blockStack10;
                effectSound.Play();
                break;

            case Sound.BlockStack11:
                effectSound.clip = blockStack11;
                effectSound.Play();
                break;

            case Sound.BlockStack12:
                effectSound.clip = blockStack12;
                effectSound.Play();
                break;

            case Sound.ButtonClick:
                effectSound.clip = buttonClick;
                effectSound.Play();
                break;

            case Sound.BlockChange:
                effectSound.clip = blockChange;
                effectSound.Play();
                break;

            case Sound.BackgroundMusic:
                backgroundSound.clip = backgroundMusic;
                backgroundSound.Play();
                break;
        }
    }


    public void setBackgroundSoundVolume(float toVolume, float time)
    {
        // Each call starts its own coroutine and keeps no handle to it.
        StartCoroutine(_setBackgroundSoundVolume(toVolume, time));
    }

    private System.Collections.IEnumerator _setBackgroundSoundVolume(float toVolume, float time)
    {
        // The fade starts from the current volume, not from a fixed level.
        float fromVolume = backgroundSound.volume;

        float t = 0;
        // With a time of 0 the loop is skipped and the volume is set directly below, which is how
        // Start sets 0.3 at once.
        while (t < time)
        {
            t += Time.deltaTime;
            // Example: from 0.3 to 1.0 over 1.5 seconds, t at 0.75 gives 0.65. Mathf.Lerp clamps
            // the fraction to 1 on the last frame, and a paused game leaves t unchanged, so the
            // fade holds.
            backgroundSound.volume = Mathf.Lerp(fromVolume, toVolume, t / time);
            yield return null;
        }

        // Makes the end value exact whatever fraction the last frame used.
        backgroundSound.volume = toVolume;
    }


    public bool Mute
    {
        get
        {
            // Any stored value other than Muted counts as unmuted.
            return Muted == PlayerPrefs.GetInt(PlayerPrefsKeyMute, Unmuted);
        }

        set
        {
            if (value)
            {
                effectSound.mute = true;
                backgroundSound.mute = true;
                PlayerPrefs.SetInt(PlayerPrefsKeyMute, Muted);
                PlayerPrefs.Save();
            }
            else
            {
                effectSound.mute = false;
                backgroundSound.mute = false;
                PlayerPrefs.SetInt(PlayerPrefsKeyMute, Unmuted);
                PlayerPrefs.Save();
            }
        }
    }
}
