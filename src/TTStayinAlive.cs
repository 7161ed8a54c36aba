/*
 * Holds per-player appearance and its network sync: the owning client picks the model sex, and sex
 * plus a snoring flag go through Photon serialization to other copies. Update swaps between paired
 * female and male models from TTCameraLogic's modelTransforms, and the matching animator
 * controller, whenever bMale changes; remote copies mirror the snore effects. Each copy rolls its
 * own hair color or baldness locally. The owning copy registers itself as LocalPlayerInstance,
 * which the player scripts compare against to act only for the local player.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using Photon.Pun;
using Photon.Realtime;

public class TTStayinAlive : MonoBehaviourPunCallbacks, IPunObservable
{
    [Tooltip("The local player instance. Use this to know if the local player is represented in the Scene")]
    
    public static GameObject LocalPlayerInstance;
    public Photon.Pun.PhotonView photonView;

    public GameObject[] snorren; // add snore fx in the editor
    private bool snorActive = false;

    public MeshRenderer[] hairMaterials;

    public bool bMale;

    public bool randomHair;
    public Animator animator;
    public RuntimeAnimatorController maleAnimator;
    public RuntimeAnimatorController femaleAnimator;

    public Material[] dorlezaClothesMatarials;
    public SkinnedMeshRenderer dorlezaClothes; // This should be the materals standing on the UV;

    public void ActivateSnor()
    {
        // Turns the owner's snore effects on directly; other copies pick up the flag through
        // serialization.
        snorActive = true;
        foreach (var s in snorren)
            s.SetActive(true);
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Write and read order must match, snore flag then sex, each sent as an int 1 or 0.
        if (stream.IsWriting)
        {
            stream.SendNext(snorActive ? 1 : 0);
            stream.SendNext(bMale ? 1 : 0);
        }
        else
        {
            snorActive = ((int)stream.ReceiveNext() == 1);
            bMale = ((int)stream.ReceiveNext() == 1);
        }
    }

    private void Update()
    {
        // Setting randomHair rerolls the hair once on the next frame and skips the rest of that
        // Update.
        if(randomHair)
        {
            RandomHairColor();
            randomHair = false;
            return;
        }

        // Only copies owned elsewhere apply the received flag.
        if(!photonView.IsMine)
        {
            foreach (var s in snorren)
                s.SetActive(snorActive);
        }

        // Even entries are female models and odd ones male; the swap runs only when the first
        // model's active state shows the wrong sex, so it happens once per change.
        if (bMale == GetComponent<TTCameraLogic>().modelTransforms[0].gameObject.activeSelf)
        {
            var trs = GetComponent<TTCameraLogic>().modelTransforms;

            // Models are taken in pairs, and a trailing odd entry is left alone.
            for (int i = 0; i < trs.Length - 1; i += 2)
            {
                trs[i].gameObject.SetActive(!bMale);
                trs[i + 1].gameObject.SetActive(bMale);
            }

            if(bMale) animator.runtimeAnimatorController = maleAnimator;
            else animator.runtimeAnimatorController = femaleAnimator;
        } 
        
    }

    public void BeDorleza()
    {
        // Selects the male model pair, which Update then switches to, and replaces the clothes
        // materials array.
        bMale = true;
        dorlezaClothes.materials = dorlezaClothesMatarials;
    }

    void RandomHairColor()
    {
        if(Random.Range(0f, 1f) < (bMale ? 0.2f : 0.05f))
        {
            // Bald 20%          
            for (int i = 0; i < hairMaterials.Length-2; ++i)
            {
                // Baldness hides all but the last two hair renderers and returns without changing
                // colors.
                hairMaterials[i].enabled = false;

            }
            return;
        } else for (int i = 0; i < hairMaterials.Length; ++i)
            {
                hairMaterials[i].enabled = true;
            }

        float hue = Random.Range(0f, 1f);
        // Skews hue toward 0.05: a roll of 0 gives about 0.05, 0.5 gives about 0.09, and 1 gives
        // about 0.86.
        hue = 0.05f + (Mathf.Sign(hue - 0.05f) * Mathf.Pow(Mathf.Abs(hue - 0.05f), 4f));
        // Saturation falls between 0.4 and 0.9, weighted toward the high end by the square root.
        float saturation = Mathf.Sqrt(Random.Range(0f, 1f)) * 0.5f + 0.4f;
        float val = Random.Range(0f, 1f);
        val *= val;
        val *= saturation;
        // Value is the squared roll scaled by saturation plus 0.3, so it ranges from 0.3 up to 1.2
        // before conversion.
        val += 0.3f;

        Color c = Color.HSVToRGB(hue, saturation, val);

        // Assign the random color to all hair materials.
        for (int i = 0; i < hairMaterials.Length; ++i)
        {
            // Renderer.materials gives this renderer's own material instances, so the color
            // changes only these hair renderers.
            var mats = hairMaterials[i].materials;
            foreach (var mat in mats)
                mat.color = c;
        }
    }

    void Awake()
    {
        // Only the owner rolls the sex, 60% male; other copies receive it through
        // OnPhotonSerializeView.
        if (photonView.IsMine)
        {
            bMale = Random.Range(0f, 1f) < 0.6f;
            // Share your instance with all your script class instances, so that they can talk to your 'player GameObject'
            LocalPlayerInstance = this.gameObject;
            StartCoroutine(Delay1F());
        }

        // Runs on every copy, and hair color is not sent over the stream.
        RandomHairColor();
    }

    /// <summary>
    /// Lets the multiplayer callback script fire first!
    /// </summary>
    /// <returns></returns>
    System.Collections.IEnumerator Delay1F()
    {
        // Loads settings into the first SettingsManager found, and FindObjectsOfTypeAll includes
        // inactive objects.
        yield return new WaitForEndOfFrame();
        (Resources.FindObjectsOfTypeAll(typeof(SettingsManager))[0] as SettingsManager).LoadFromPlayerPrefs();
    }

}
