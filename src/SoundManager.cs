using UnityEngine;

/// <summary>
/// Plays the game's short sounds on one AudioSource. The int pref Key.sound is the level:
/// 0 off (nothing plays and the source is muted), 1 quiet (quietVolume), 2 on (full volume);
/// the first run stores 2, and a missing key counts as 2. Every Play… re-reads the level, so a
/// changed setting holds at once; RefreshSettings applies it to the source (mute, volume).
/// </summary>
public class SoundManager : MonoBehaviour
{
    public const int SOUND_OFF = 0;
    public const int SOUND_QUIET = 1;
    public const int SOUND_ON = 2;

    [Header("Parameters")]
    public float quietVolume = 0.3f;

    [Header("Links")]
    public AudioSource audioSource;

    [Header("Clips")]
    public AudioClip clickSound;
    public AudioClip dealSound;
    public AudioClip passSound;
    public AudioClip suitOrderSound;
    public AudioClip roundEndSound;
    public AudioClip timeoutSound;
    public AudioClip winSound;
    public AudioClip loseSound;
    public AudioClip yourTurnSound;

    void Awake()
    {
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }
    }

    public int GetSoundLevel()
    {
        if (!PlayerPrefs.HasKey(Key.sound))
        {
            return SOUND_ON;
        }

        return PlayerPrefs.GetInt(Key.sound);
    }

    public void RefreshSettings()
    {
        if (audioSource == null)
        {
            return;
        }

        int level = GetSoundLevel();
        audioSource.mute = level == SOUND_OFF;
        audioSource.volume = level == SOUND_QUIET ? quietVolume : 1f;
    }

    void Play(AudioClip clip)
    {
        RefreshSettings();
        if (audioSource == null || clip == null || GetSoundLevel() == SOUND_OFF)
        {
            return;
        }

        audioSource.PlayOneShot(clip);
    }

    public void PlayClick()
    {
        Play(clickSound);
    }

    public void PlaySoundDeal()
    {
        Play(dealSound);
    }

    public void PlayPass()
    {
        Play(passSound);
    }

    public void PlaySuitOrder()
    {
        Play(suitOrderSound);
    }

    public void PlayRoundEndSound()
    {
        Play(roundEndSound);
    }

    public void PlayTimeout()
    {
        Play(timeoutSound);
    }

    public void PlayWinSound()
    {
        Play(winSound);
    }

    public void PlayLoseSound()
    {
        Play(loseSound);
    }

    public void PlayYourTurn()
    {
        Play(yourTurnSound);
    }
}
