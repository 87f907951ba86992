/*
 * Keeps one music player alive across scene loads and exposes the sound-effect player found in its
 * children. The first instance claims the static Instance and survives loads, and later copies
 * destroy themselves.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;
    public SFX Sfx;

    private AudioSource audioSource;

    [SerializeField] private AudioClip levelMusic;
    [SerializeField] private AudioClip menuMusic;
    [SerializeField] private bool muteMusic = false;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        Sfx = GetComponentInChildren<SFX>();

        if (Instance == null) 
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void PlayLevelMusic()
    {
        // muteMusic only blocks starting a track; it does not stop one that is already playing.
        if (muteMusic)
        {
            return;
        }
        // If this track is already playing it keeps running, so loading another level does not
        // restart it.
        if (audioSource.clip == levelMusic && audioSource.isPlaying)
        {
            return;
        }
        audioSource.clip = levelMusic;
        audioSource.Play();
    }
    
    public void PlayMainMenuMusic()
    {
        if (muteMusic)
        {
            return;
        }
        if (audioSource.clip == menuMusic && audioSource.isPlaying)
        {
            return;
        }
        audioSource.clip = menuMusic;
        audioSource.Play();
    }

    public void StopMusic()
    {
        audioSource.Stop();
    }
    
}
