/*
 * Plays random clips from myMusic as ambience. It first waits up to timeBetweenClips, then plays a
 * faded-in clip, fades it out over its last 3 seconds, and waits timeBetweenClips again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayRandomSound : MonoBehaviour
{
    public AudioClip[] myMusic;
    
    public float fadeDuration = 3f;
    public float timeBetweenClips = 900; // 15 min
    bool fadingOut;
    int playingTrackIndex;
    float timer;
 
    AudioSource src;

    public IEnumerator FadeIn()
    {
        src.volume = 0.001f;
        src.Play();
        // Reaches full volume after about fadeDuration seconds.
        while (src.volume < 1f)
        {
            src.volume += Time.deltaTime / fadeDuration;
            yield return null;
        }
    }

    public IEnumerator FadeOut()
    {
        src.volume = 1f;
        while (src.volume > 0.01f)
        {
            src.volume -= Time.deltaTime / fadeDuration;
            yield return null;
        }
        src.volume = 0f;
        src.Stop();
        fadingOut = false;
        
    }

    void Awake()
    {
        // The random 0..1 fraction spreads out the first start; with 900 s, the first clip begins
        // within 15 minutes.
        timer = timeBetweenClips  * Random.Range(0f, 1f) ;
        src = GetComponent<AudioSource>();
    }

   


    void Update()
    {
        if (GetComponent<AudioSource>().isPlaying == false)
        {
            // The timer only runs while nothing is playing, so each gap is counted from when the
            // previous clip stops.
            if(timer > 0)
            {
                timer -= Time.deltaTime;
                return;
            } else
            {
                PlayRandomMusic();
                timer = timeBetweenClips;
            }

        }
        else if (fadingOut == false && src.time > myMusic[playingTrackIndex].length - 3f)
        {
            // Uses a fixed 3 s lead rather than fadeDuration.
            fadingOut = true;
            StartCoroutine(FadeOut());
        }
    }

    void PlayRandomMusic()
    {
        playingTrackIndex = Random.Range(0, myMusic.Length);
        GetComponent<AudioSource>().clip = myMusic[playingTrackIndex];

        StartCoroutine(FadeIn());
    }
}
