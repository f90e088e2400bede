/*
 * Plays sound effects through one shared source, with both volumes read from stored preferences in
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour
{
    public AudioSource MusicSource; 
    public AudioSource SoundSource;
    public static AudioManager Instance;
    private bool repeatState = false;

    void Awake()
    {
        Instance = this;
        MusicSource.volume = PlayerPrefsKey.MusicValue;
        SoundSource.volume = PlayerPrefsKey.SoundValue;
        // For these two app identifiers, sounds that are not player sounds are muted while the pet
        // is idle, as PlaySound checks.
        if (Application.identifier.CompareTo("com.laugh.ar.cheetah") == 0 || Application.identifier.CompareTo("com.laugh.ar.dogs")==0)
        {
            repeatState = true;
        }
    }

    public void SetSoundValue()
    {
        SoundSource.volume = PlayerPrefsKey.SoundValue;
    }

    public void PlaySound(AudioClip SoundClip,bool IsOneShot=true,bool isPlayerSound=false)
    {
        // The idle check is skipped when no PlayerManager exists, and sounds flagged as player
        // sounds always pass it.
        if(repeatState && !isPlayerSound && PlayerManager.Instance != null && PlayerManager.Instance.PetCurrentState == PlayerManager.PetState.Idle)
        {
            return;
        }
        if (SoundClip == null)
        {
            return;
        }
        if(IsOneShot)
        {
            SoundSource.PlayOneShot(SoundClip);
        }
        else
        {
            // Assigning the clip and calling Play replaces whatever clip the source was playing,
            // while PlayOneShot layers the sound over it.
            SoundSource.clip = SoundClip;
            SoundSource.Play();
        }
        
    }

    public bool isPlaying()
    {
        return SoundSource.isPlaying;
    }
}
