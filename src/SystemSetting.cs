/*
 * Holds each setting in a static field that starts at a built-in default and is overwritten from
 * PlayerPrefs when Init runs, so reads made before Init see those defaults. A setter updates the
 * field, writes the same PlayerPrefs key that Init reads, then notifies listeners. Most settings
 * notify through a UserDelegate's ExecuteCalls, the ping display through a plain Action<bool>, and
 * PreSkillOpen and FuseConfig notify nobody. Flags are stored as the ints 1 and 0.
 */
using System;
using UnityEngine;

/// <summary>
/// The player's settings (quality, music, sound, voice, visible players, aim preview, ping
/// display), kept in PlayerPrefs. Setting one saves it and calls its listeners with the new value
/// as args[0].
/// </summary>
public class SystemSetting
{
    public static UserDelegate imageQualityCallback = new UserDelegate();
    public static UserDelegate musicCallback = new UserDelegate();
    public static UserDelegate musicVoiceCallback = new UserDelegate();
    public static UserDelegate soundCallback = new UserDelegate();
    public static UserDelegate soundVoiceCallback = new UserDelegate();
    public static UserDelegate speakCallback = new UserDelegate();
    public static UserDelegate speakVoiceCallback = new UserDelegate();
    public static UserDelegate screenCountCallback = new UserDelegate();
    /// <summary>
    /// Unlike the UserDelegate fields, this starts null and holds one Action: assigning it replaces
    /// any earlier listener, and the setter skips the call while it is null.
    /// </summary>
    public static Action<bool> showPingCallback;

    static GameQuality mImageQuality = GameQuality.MIDDLE;
    static bool mbMusic = true;
    static float mfMusicVoice = 1f;
    static bool mbSound = true;
    static float mfSoundVoice = 1f;
    static bool mbSpeak = true;
    static float mfSpeakVoice = 1f;
    /// <summary>
    /// Also the fallback Init uses when nothing is saved, so a first start shows at most 20 other
    /// players.
    /// </summary>
    static int miScreenCount = 20;
    static bool mbPreSkillOpen = true;
    static bool mbPingBatteryTime;
    static int miFuseConfig;

    /// <summary>
    /// The quality of effects in the current scene; it follows ImageQuality and is lowered while a
    /// scene is crowded.
    /// </summary>
    public static GameQuality EffectQuality = GameQuality.MIDDLE;

    /// <summary>
    /// Reads the saved settings (the start saves the first image quality under "ImageQuality").
    /// </summary>
    public static void Init(Action done)
    {
        // The enum is stored as its int value, and the cast does no range check, so any stored int
        // comes back as a GameQuality.
        mImageQuality = (GameQuality)PlayerPrefs.GetInt("ImageQuality", (int)GameQuality.MIDDLE);
        // Only a stored 1 reads as true; a stored 2, for example, gives Music off.
        mbMusic = PlayerPrefs.GetInt("Music", 1) == 1;
        mfMusicVoice = PlayerPrefs.GetFloat("MusicVoice", 1f);
        mbSound = PlayerPrefs.GetInt("Sound", 1) == 1;
        mfSoundVoice = PlayerPrefs.GetFloat("SoundVoice", 1f);
        mbSpeak = PlayerPrefs.GetInt("Speak", 1) == 1;
        mfSpeakVoice = PlayerPrefs.GetFloat("SpeakVoice", 1f);
        miScreenCount = PlayerPrefs.GetInt("ScreenCount", 20);
        mbPreSkillOpen = PlayerPrefs.GetInt("PreSkillOpen", 1) == 1;
        mbPingBatteryTime = PlayerPrefs.GetInt("PingBatteryTime", 0) == 1;
        miFuseConfig = PlayerPrefs.GetInt("FuseConfig", 0);
        // Resets EffectQuality to the saved image quality, so any value it held before Init is
        // dropped.
        EffectQuality = mImageQuality;
        // done runs synchronously once every value is read; a null done is allowed.
        if (done != null)
        {
            done();
        }
    }

    public static GameQuality ImageQuality
    {
        get { return mImageQuality; }
        set
        {
            mImageQuality = value;
            // Listeners run only after the field and key are updated, so a listener reading
            // ImageQuality sees the new value.
            PlayerPrefs.SetInt("ImageQuality", (int)value);
            imageQualityCallback.ExecuteCalls(value);
        }
    }

    public static bool Music
    {
        get { return mbMusic; }
        set
        {
            mbMusic = value;
            // true is saved as 1 and false as 0, the encoding Init compares against.
            PlayerPrefs.SetInt("Music", value ? 1 : 0);
            musicCallback.ExecuteCalls(value);
        }
    }

    public static float MusicVoice
    {
        get { return mfMusicVoice; }
        set
        {
            mfMusicVoice = value;
            PlayerPrefs.SetFloat("MusicVoice", value);
            musicVoiceCallback.ExecuteCalls(value);
        }
    }

    public static bool Sound
    {
        get { return mbSound; }
        set
        {
            mbSound = value;
            PlayerPrefs.SetInt("Sound", value ? 1 : 0);
            soundCallback.ExecuteCalls(value);
        }
    }

    public static float SoundVoice
    {
        get { return mfSoundVoice; }
        set
        {
            mfSoundVoice = value;
            PlayerPrefs.SetFloat("SoundVoice", value);
            soundVoiceCallback.ExecuteCalls(value);
        }
    }

    public static bool Speak
    {
        get { return mbSpeak; }
        set
        {
            mbSpeak = value;
            PlayerPrefs.SetInt("Speak", value ? 1 : 0);
            if (speakCallback != null)
            {
                speakCallback.ExecuteCalls(value);
            }
        }
    }

    public static float SpeakVoice
    {
        get { return mfSpeakVoice; }
        set
        {
            mfSpeakVoice = value;
            PlayerPrefs.SetFloat("SpeakVoice", value);
            if (speakVoiceCallback != null)
            {
                speakVoiceCallback.ExecuteCalls(value);
            }
        }
    }

    /// <summary>
    /// How many other players the scene shows at most.
    /// </summary>
    public static int ScreenCount
    {
        get { return miScreenCount; }
        set
        {
            miScreenCount = value;
            PlayerPrefs.SetInt("ScreenCount", value);
            // No comparison with the old value is made, so setting the same count still saves and
            // calls the listeners.
            screenCountCallback.ExecuteCalls(value);
        }
    }

    public static bool PreSkillOpen
    {
        get { return mbPreSkillOpen; }
        set
        {
            mbPreSkillOpen = value;
            // Only saved: nothing is notified, so others see a change only when they next read
            // PreSkillOpen.
            PlayerPrefs.SetInt("PreSkillOpen", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Shows the ping, battery and time in the corner.
    /// </summary>
    public static bool BPing_battery_time
    {
        get { return mbPingBatteryTime; }
        set
        {
            mbPingBatteryTime = value;
            PlayerPrefs.SetInt("PingBatteryTime", value ? 1 : 0);
            if (showPingCallback != null)
            {
                showPingCallback(value);
            }
        }
    }

    /// <summary>
    /// The item colours the fuse screen keeps selected, one bit a colour.
    /// </summary>
    public static int FuseConfig
    {
        get { return miFuseConfig; }
        set
        {
            miFuseConfig = value;
            // The whole mask is saved as one int; for example, bits 0 and 2 set saves 5.
            PlayerPrefs.SetInt("FuseConfig", value);
        }
    }
}
