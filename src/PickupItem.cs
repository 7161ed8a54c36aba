/*
 * Lets the local player carry a networked item. A PlayerTrigger reports when the player is close,
 * and pressing E requests Photon ownership and flags the pickup; once this client owns the item,
 * it is parented to the local player, and pressing E again drops it. The owner returns the item to
 * the spawner when it falls below deathPlane, rises above roof, or respawnTime runs out.
 */
using Photon.Pun;
using UnityEngine;

public class PickupItem : MonoBehaviourPunCallbacks, IPunObservable
{
    public Transform partySpeakerSpawnPoint;
    Rigidbody r;

    Vector3 latestPos;
    Quaternion latestRot;

    Vector3 velocity;
    Vector3 angularVelocity;

    bool active;
    

    /// <summary>
    /// Seconds between forced respawns.
    /// </summary>
    float defaultRespawnTime = 1800;
    float respawnTime;
    bool wantedToPickup;
    bool itsOurs;

    public PlayerTrigger theTrigger;
    float deathPlane = -10;
    float roof = 1000;

    public void Awake()
    {
        r = GetComponent<Rigidbody>();
        respawnTime = defaultRespawnTime;
        // Requires an object with this exact name in the scene.
        partySpeakerSpawnPoint = GameObject.Find("Photon_PartySpeaker_Spawner").transform;

    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }


    void Update()
    {
        if (theTrigger.playerInsideTrigger == false)
        {
            // Leaving the trigger drops the item.
            itsOurs = false;
            transform.parent = null;
        }

        active = theTrigger.playerInsideTrigger;
        respawnTime -= Time.deltaTime;

       
        
        // Only the owner moves the item; other clients just restart their countdown.
        if (photonView.IsMine == true  )
        {   
            if (transform.position.y < deathPlane || respawnTime < 0 || transform.position.y > roof) 
            {
                active = false;
                itsOurs = false;
                r.isKinematic = true;
                transform.parent = null;
                transform.position = partySpeakerSpawnPoint.position;
                r.isKinematic = false;
                respawnTime = defaultRespawnTime;
                return;
            }
        } else
        {
            if (respawnTime < 0)
            {
                
                respawnTime = defaultRespawnTime;
            }
        }


        // Waits for ownership to arrive after RequestOwnership, so the pickup happens a frame or
        // more after the E press.
        if (photonView.IsMine == true && wantedToPickup == true && active == true)
        {
            if(transform.parent != SofaWorldCore.PlayerRemoteSetup.localPlayerInstance.transform)
                transform.parent = SofaWorldCore.PlayerRemoteSetup.localPlayerInstance.transform;
                wantedToPickup = false;
                itsOurs = true;
        } 



        if (active == true && Input.GetKeyDown(KeyCode.E) && itsOurs == false)
        {
            if (photonView.IsMine == false)
            {
                photonView.RequestOwnership();
            }
            wantedToPickup = true;
        }

        if (photonView.IsMine == true)
        {

            // Caps the owner's rigidbody speed at 0.1 units per second every frame.
            r.velocity = Vector3.ClampMagnitude(r.velocity, 0.1f);
        }
        



        if (active == true && itsOurs == true && Input.GetKeyDown(KeyCode.E))
        {
            
            itsOurs = false;
            transform.parent = null;
            
        }
    }

}
