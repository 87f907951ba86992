/*
 * Plays sound effects through the AudioSource on the same GameObject. The clips are public fields
 * that other code passes back into Play.
 */
using System.Collections.Generic;
using UnityEngine;

public class SFX : MonoBehaviour
{
    private AudioSource audioSource;
    
    [SerializeField] public AudioClip changeSelect;
    [SerializeField] public AudioClip clearRoom;
    [SerializeField] public AudioClip fizzle;
    [SerializeField] public AudioClip select;
    [SerializeField] public AudioClip startGame;
    [SerializeField] public AudioClip switchPlayer;

    [SerializeField] public List<AudioClip> moveCart;

    [SerializeField] public AudioClip doorOpen;
    [SerializeField] public AudioClip doorClose;
    [SerializeField] public AudioClip buttonPress;
    [SerializeField] public AudioClip teleport;
    [SerializeField] public AudioClip safeDing;
    
    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void Play(AudioClip clip)
    {
        if (clip != null)
        {
            // PlayOneShot lets several effects overlap on one source; a null clip is skipped
            // silently.
            audioSource.PlayOneShot(clip);
        }
    }

    public void Play(List<AudioClip> clips)
    {
        if (clips == null || clips.Count == 0) return;
        
        // The int overload of Random.Range excludes the upper bound, so it picks an index from 0
        // to Count-1; with three cart clips that is 0 to 2.
        Play(clips[Random.Range(0, clips.Count)]);
    }
}
