/*
 * Plays a random clip from myMusic when the local player is inside this trigger and presses E
 * while nothing is playing, fading the clip in. The clip fades out over its last fadeDuration
 * seconds. The trigger callbacks only toggle active, which Update reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OnEPlaySound : MonoBehaviour
{
    public AudioClip[] myMusic;

    public float fadeDuration = 1f;
    bool fadingOut;
    bool active;
    int playingTrackIndex;

    AudioSource src;

    public IEnumerator FadeIn()
    {
        src.volume = 0.001f;
        src.Play();
        while (src.volume < 1f)
        {
            // Reaches full volume after about fadeDuration seconds.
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
        // Cleared only once the fade finishes, so Update starts a single fade-out per clip end.
        fadingOut = false;

    }

    void Awake()
    {
        // Requires an AudioSource on this object.
        src = GetComponent<AudioSource>();
    }

    void OnTriggerEnter(Collider e)
    {
        if (e.gameObject == TTStayinAlive.LocalPlayerInstance)
        {
            active = true;
        }
    }

    private void OnTriggerExit(Collider e)
    {
        if (e.gameObject == TTStayinAlive.LocalPlayerInstance)
        {
            active = false;
        }
    }



    void Start()
    {

    }

    void Update()
    {
        if (active && Input.GetKeyDown(KeyCode.E) )
        {
            if (GetComponent<AudioSource>().isPlaying == false)
            {
                // start if not playing
                PlayRandomMusic();
            }



        }
        else if (fadingOut == false && src.time > myMusic[playingTrackIndex].length - fadeDuration)
        {
            // A 60 s clip with fadeDuration 1 starts fading at 59 s, and the flag blocks a second
            // coroutine on later frames.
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
