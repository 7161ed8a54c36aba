/*
 * Tracks a drunkenness level from 0 to 1 for the local player and turns it into bloom. Pressing R
 * drinks a swig from the held bottle, raising the level and playing a slurp and an upper-body
 * drink animation, while vomiting and time past the saturation period lower it. A bottle spawned
 * from a prefab sets swig count and strength through its DrinkInfo; after the last swig it becomes
 * a thrown physics object. HowDrunk reads the level statically from the local player.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

public class TTDrunk : MonoBehaviour
{
    public float drunkenness = 0f;

    public ParticleSystem vomit;
    public PostProcessVolume post;
    private Bloom bloomLayer;

    public float saturationTime;
    public float soberRate;
    private float saturationTimer;
    public float vomitEfficiency = 1f;
    public Transform beerBottleParent;
    private GameObject currentBeer = null;
    private float beerSwigStrength;
    private int swigs;
    public float beerThrowStrengthMin = 1f;
    public float beerThrowStrengthMax = 2f;

    public Transform cameraTransform;

    public static float HowDrunk()
    {
        // Returns 0 while there is no local player; otherwise reads that player's TTDrunk.
        if(TTStayinAlive.LocalPlayerInstance == null) return 0;
        return TTStayinAlive.LocalPlayerInstance.GetComponent<TTDrunk>().drunkenness;
    }

    void Start()
    {
        // Update writes to bloomLayer every frame, so the profile needs a Bloom setting.
        post.profile.TryGetSettings(out bloomLayer);
    }

    public void SpawnBeer(GameObject prefab)
    {
        if(currentBeer != null)
        {
            // Already hoding beer.
            return;
        }

        // The prefab's DrinkInfo decides how many swigs the bottle holds and how much each adds.
        currentBeer = Instantiate<GameObject>(prefab, beerBottleParent);
        swigs = currentBeer.GetComponent<DrinkInfo>().numSwigs;
        beerSwigStrength = currentBeer.GetComponent<DrinkInfo>().drunkenPerSwig;
    }

    public AudioClip[] slurpSounds;
    public Animator animator;
    private float aniT;
    private int drinkAnimations;

    private System.Collections.IEnumerator DrinkAnimation()
    {
        // Simulate an animation event at the beginning and ending.
        int run = ++drinkAnimations;
        aniT = 0.0f;
        while(aniT < 2.0835f)
        {
            // A later swig restarts the animation in its own run; this one stops.
            if(run != drinkAnimations) yield break;
            aniT += Time.deltaTime;
            // Weight rises over the first 0.5 s and falls over the last 0.5 s, e.g. aniT 0.25
            // gives 0.5 and aniT 1.0 gives 1.
            animator.SetLayerWeight(3, Mathf.Min(Mathf.Clamp01((2.0835f - aniT) / 0.5f), Mathf.Clamp01(aniT / 0.5f)));
            yield return null;
        }
        animator.SetLayerWeight(3, 0);
    }

    // DRINK ANIMATION 1.40s -> IDLE, +0.68s DRINK ANIMATION 1.40s -> IDLE

    public void Drink()
    {
        AudioSource src = GetComponent<AudioSource>();
        // A slurp starts only when this AudioSource is silent, so quick swigs don't stack sounds.
        if(!src.isPlaying)
        {
            src.PlayOneShot(slurpSounds[UnityEngine.Random.Range(0, slurpSounds.Length)]);
        }
        
        drunkenness += beerSwigStrength;
        drunkenness = Mathf.Clamp01(drunkenness);
        // Each swig restarts the saturation timer, so sobering waits saturationTime seconds after
        // the last drink.
        saturationTimer = saturationTime;

        StartCoroutine(DrinkAnimation());

        swigs--;
        // After the last swig the bottle gets a collider, BeerBottleManager and Rigidbody, is
        // stored in BarManager.myBeerBottle and unparented, and currentBeer is cleared so
        // SpawnBeer accepts a new bottle.
        if(swigs == 0)
        {
            BarManager.myBeerBottle = currentBeer;
            currentBeer.GetComponent<Collider>().enabled = true;
            
            currentBeer.AddComponent<BeerBottleManager>();
            Rigidbody rb = currentBeer.AddComponent<Rigidbody>();
            rb.drag = 0.8f;
            rb.angularDrag = 0.8f;
            currentBeer.transform.parent = null;

            float strength = UnityEngine.Random.Range(beerThrowStrengthMin, beerThrowStrengthMax);
            // Launch direction lies halfway between up and camera forward, e.g. a level camera
            // throws at 45 degrees.
            rb.velocity = (Vector3.up + cameraTransform.forward).normalized * strength;

            currentBeer = null;
        }
    }

    void Update()
    {
        bool bIsChat = TTCameraLogic.IsChatPanelActive();

        // Drinking needs swigs left and a closed chat; swigs is 0 after the last swig until
        // another bottle is spawned.
        if(swigs > 0 && !bIsChat)
        {
            if(Input.GetKeyDown(KeyCode.R))
            {
                Drink();
            }
        }

        if(vomit.isEmitting)
        {
            // This simulates the way effective vomitting is.
            drunkenness -= Time.deltaTime * vomitEfficiency;
        }

        // Sobering starts once the timer goes negative, and it keeps falling afterwards.
        saturationTimer -= Time.deltaTime;
        if(saturationTimer < 0)
        {
            // With soberRate 10 the level drops 0.1 per second.
            drunkenness -= (Time.deltaTime / soberRate);
        }

        // Clamping after both decreases keeps the level in 0 to 1 for the bloom lerps.
        drunkenness = Mathf.Clamp01(drunkenness);

        bloomLayer.threshold.value = Mathf.Lerp(0.9f, 0, drunkenness);
        // Sober gives threshold 0.9 and intensity 2 times the SettingsBloom preference (default
        // 1); fully drunk gives threshold 0 and intensity 15.
        bloomLayer.intensity.value = Mathf.Lerp(2f * PlayerPrefs.GetFloat("SettingsBloom", 1.0f), 15, drunkenness);
    }
}
