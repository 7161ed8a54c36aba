/*
 * Tracks collectible okkies laid out as children of this object, restores the ones already found
 * from PlayerPrefs, and lets the player collect one by looking at it and pressing E. Awake builds
 * parallel arrays of okkies and markers from each child and counts saved finds. Update raycasts
 * from the main camera each frame, marks a hovered okkie after the hover time, and on E hides it,
 * shows its marker, announces the new count and saves its index. The static progress queries read
 * the last instance to run Awake, and a coroutine posts the startup progress announcement at the
 * end of the first frame.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SecretOkkieSniper : MonoBehaviour
{
    public float distance = 50f;			    // Raycast distance forward.
    public float time = 1.5f;				    // If hover on target how long before showing interactable sprite.
    public bool okkiesFromPlayerPrefs = false;
    public AudioClip[] okkieSounds;

    public string levelPrefix = "";			    // Level structure name

    public float rotateSpeed = 12f;			    // smaller bobble
    public float translateSpeed = 4f;			// greater bobble
    
    /// <summary>
    /// Static, so every instance writes the same values each Update; both are sine values between
    /// -1 and 1.
    /// </summary>
    static public float bobble_a;				// value for rotation axis
    static public float bobble_t;				// value for translation axis
    public float rotateFase;				    // fase for rotation axis
    public float translateFase;				    // fase for translation axis

    Okkie[] okkies;
    GameObject[] okkieMarkers;

    int layerMask;
    int layerHit;
    int okkiesFound = 0;
    /// <summary>
    /// Hover time left before the current target is marked; reset to time after each mark or when
    /// the ray hits something outside the okkie layer.
    /// </summary>
    float targetTime;

    private AudioSource audioooh; // oooooh its french! so cosmopolitan!

    /// <summary>
    /// Assigned in Awake, so the static queries below need Awake to have run first.
    /// </summary>
    private static SecretOkkieSniper singleton;
    public static int OkkiesFound()
    {
        return singleton.okkiesFound;
    }
    public static int TotalOkkies()
    {
        return singleton.okkies.Length;
    }
    public static bool AllOkkiesFound()
    {
        return (singleton.okkiesFound == singleton.okkies.Length);
    }

    void Awake()
    {
        singleton = this;
        audioooh = GetComponent<AudioSource>();
        audioooh.loop = false;
        audioooh.playOnAwake = false;

        // Overrides the inspector value, so saved finds are loaded on every Awake.
        okkiesFromPlayerPrefs = true;
        
        okkiesFound = 0;

        // One slot per child; each child needs the Okkie component on its first child and the
        // marker object on its second.
        okkies = new Okkie[transform.childCount];
        okkieMarkers = new GameObject[transform.childCount];

        for (int i = 0; i < transform.childCount; ++i)
        {
            okkies[i] = transform.GetChild(i).GetChild(0).GetComponent<Okkie>();
            okkieMarkers[i] = transform.GetChild(i).GetChild(1).gameObject;

            // ID is the child index and also the PlayerPrefs key suffix, so reordering children
            // changes which saved flags apply to which okkie.
            okkies[i].ID = i;

            // Key example: levelPrefix "A" and child 3 read "Aokkie3"; a stored 1 means found,
            // anything else or a missing key means not found.
            if(okkiesFromPlayerPrefs && PlayerPrefs.GetInt(levelPrefix + "okkie" + i, 0) == 1)
            {
                okkies[i].gameObject.SetActive(false);
                // The marker's parent rotation is reset to identity before the marker is shown,
                // the same as on a live pickup.
                okkieMarkers[i].transform.parent.rotation = Quaternion.identity;
                okkieMarkers[i].SetActive(true);
                okkiesFound++;
            }
        }

        targetTime = time;

        // The ray hits every layer except Player, so the player's own collider does not block the
        // view.
        layerMask = ~LayerMask.GetMask("Player");
        layerHit = LayerMask.NameToLayer("SecretOkkie");
    }

    /// <summary>
    /// At startup (isInit) a zero count posts nothing and any count from 15 to 39 repeats the
    /// vehicle message, while after a pickup only exactly 15 and 40 announce unlocks. Completion is
    /// checked first, so if the total is 40 the completion message wins over the nitro one.
    /// </summary>
    void OkkieFound(bool isInit=false)
    {
        if(isInit)
        {
            if(okkiesFound == okkies.Length)
            {
                SofaWorldCore.Announcement.announcement = "Secret Okkie challenge completed! you win 10.000 virtual glöps";
            }
            else if(okkiesFound == 40)
            {
                SofaWorldCore.Announcement.announcement = "Okkie " + okkiesFound + " of " + okkies.Length + ", Nitro unlocked! use with SHIFT !";
            }
            else if(okkiesFound >= 15)
            {
                SofaWorldCore.Announcement.announcement = "Okkie " + okkiesFound + " of " + okkies.Length + ", Vehicle unlocked! use with ALT !";
            }
            else if(okkiesFound>0)
            {
                SofaWorldCore.Announcement.announcement = "Secret Okkie progress: " + okkiesFound + " of " + okkies.Length + "!";
            }
        } 
        else
        {
            if(okkiesFound == okkies.Length)
            {
                SofaWorldCore.Announcement.announcement = "Secret Okkie challenge completed! you win 10.000 virtual glöps";
            }
            else if(okkiesFound == 40)
            {
                SofaWorldCore.Announcement.announcement = "Okkie " + okkiesFound + " of " + okkies.Length + ", Nitro unlocked! use with SHIFT !";
            }
            else if(okkiesFound == 15)
            {
                SofaWorldCore.Announcement.announcement = "Okkie " + okkiesFound + " of " + okkies.Length + ", Vehicle unlocked! use with ALT !";
            }
            else
            {
                SofaWorldCore.Announcement.announcement = "You found Secret Okkie " + okkiesFound + " of " + okkies.Length + "!";
            }
        }
    }
        
    System.Collections.IEnumerator StartupOkkieFoundCallback()
    {
        // Defers the startup announcement until the end of the first frame, after that frame's
        // Update calls.
        yield return new WaitForEndOfFrame();
        OkkieFound(true);
    }

    void Start()
    {
        StartCoroutine(StartupOkkieFoundCallback());
    }

    void Update()
    {  
        // Each wave runs between -1 and 1 with period 2π divided by its speed, e.g. rotateSpeed 12
        // repeats about every 0.52 s.
        bobble_a = Mathf.Sin(Time.time * rotateSpeed + rotateFase);
        bobble_t = Mathf.Sin(Time.time * translateSpeed + translateFase);

        RaycastHit hit;
        Transform cameraTransform = Camera.main != null ? Camera.main.transform : null;
        
        // Without a main camera the bobble values still update, but no raycast or pickup happens
        // that frame.
        if (cameraTransform == null)
        {
            Debug.LogWarning("Secret Okkie sniper can't find main camera transform.");
            return;
        }

        // create a ray cast wich size if the lenght of the Raycast distance
        if (!SofaWorldCore.PlayerStateInfo.isInMenu && Physics.Raycast(cameraTransform.position, cameraTransform.TransformDirection(Vector3.forward), out hit, distance, layerMask))
        {
            // Hits on other layers reset the hover timer; frames with no hit, or while a menu is
            // open, leave the timer as it is.
            if(hit.transform.gameObject.layer == layerHit)
            {
                // The Okkie is taken from the hit collider's own object, so the collider must sit
                // on the same object as the component.
                Okkie okkie = (hit.collider.GetComponent("Okkie") as Okkie);
                
                // decrease targetTime by time deltaTime
                targetTime -= Time.deltaTime;
                
                // hovered long enough: mark the okkie
                if (targetTime <= 0)
                {
                    // Marks for time seconds and restarts the countdown, so a steady hover
                    // re-marks every time seconds (1.5 s by default) and keeps the interactable
                    // visible.
                    okkie.Mark(time);
                    targetTime = time;
                }

                // E collects without waiting for the mark; the count rises before OkkieFound so
                // the announcement shows the new total.
                if(Input.GetKeyDown(KeyCode.E))
                {
                    okkiesFound++;
                    OkkieFound();

                    if(okkieSounds != null && okkieSounds.Length>0)
                    {
                        audioooh.clip = okkieSounds[Random.Range(0, okkieSounds.Length)];
                        audioooh.time = 0;
                        audioooh.Play();
                    }

                    okkie.gameObject.SetActive(false);

                    // The marker index comes from the array search while the save key uses
                    // okkie.ID; both equal the child index set in Awake.
                    int idx = System.Array.IndexOf(okkies, okkie);
                    
                    okkieMarkers[idx].transform.parent.rotation = Quaternion.identity;
                    okkieMarkers[idx].SetActive(true);

                    PlayerPrefs.SetInt(levelPrefix + "okkie" + okkie.ID, 1);
                    // Saving right away keeps the find even if the game exits before PlayerPrefs
                    // would otherwise be written.
                    PlayerPrefs.Save();
                }
            } 
            else
            {
                targetTime = time;
            }
        }
    }
}
