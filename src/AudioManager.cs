using UnityEngine;

/// <summary>
/// Plays the game's sounds through one AudioSource at the saved SoundValue.
/// </summary>
public class AudioManager : MonoBehaviour {

    public static AudioManager Instance;
    AudioSource Source;

    void Awake()
    {
        Instance = this;
        Source = gameObject.AddComponent<AudioSource>();
        SetSoundValue();
    }

    // One-shot sounds overlap; any other replaces what plays.
    public void PlaySound(AudioClip clip, bool oneShot = true)
    {
        if (oneShot)
        {
            Source.PlayOneShot(clip);
        }
        else
        {
            Source.clip = clip;
            Source.Play();
        }
    }

    public void SetSoundValue()
    {
        Source.volume = PlayerPrefsKey.SoundValue;
    }
}
