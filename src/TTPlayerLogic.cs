/*
 * Moves the local player's character controller from input relative to the camera yaw, with walk,
 * run, a caps-lock run toggle, gravity and jumping, and drives the model's Animator. The model
 * turns toward the camera yaw while moving or once the yaw gap passes headThreshold, and the
 * signed gap also weights two Animator layers. Number keys trigger emotes or, with Run held,
 * dances, and an emote blocks movement like an open chat panel. On start, copies owned by other
 * connected clients switch off local control, camera, listener and drinking and show the owner's
 * name.
 */
using UnityEngine;

public class TTPlayerLogic : MonoBehaviour
{

    public float walkSpeed = 1.5f;
    public float runSpeed = 4.5f;
    public float jumpForce = 4f;
    public float modelSmoothTime = 0.01f;
    public float headThreshold = 45f;

    [HideInInspector]
    public Vector3 verticalSpeed = Vector3.zero;

    public Transform cameraYaw;
    public Transform modelTransform;

    public Photon.Pun.PhotonView photonView;
    public AudioListener audioListener;

    /// <summary>
    /// True while the model is turning toward the camera yaw; set by movement or a large yaw gap,
    /// cleared once the gap is under 1 degree.
    /// </summary>
    private bool modelRotating = false;

    private CharacterController cc;
    private Animator ani;

    private Quaternion modelAngularVelocity = Quaternion.identity;

    public Collider networkCollider;

    enum MoveMode { Stand = 0, Walk = 1, Run = 2 };

    void Start()
    {
        cc = GetComponent<CharacterController>();
        ani = modelTransform.gameObject.GetComponent<Animator>();

        InitMultiplayer();
    }

    /// <summary>
    /// Flipped by Caps Lock; when true, running is the default and holding Run walks.
    /// </summary>
    bool bRunDefaultToggle = false;

    private void InitMultiplayer()
    {

        // Fetched before the branch below disables the component, so its camera transform can
        // still be reached.
        TTCameraLogic cameraLogic = GetComponent<TTCameraLogic>();

        // Not connected or not my prefab
        if (!photonView.IsMine && Photon.Pun.PhotonNetwork.IsConnected)
        {
            // Disable main controller on other multiplayer clients
            cc.enabled = false;
            // Remote copies keep a separate collider enabled in place of the disabled character
            // controller.
            networkCollider.enabled = true;
            audioListener.enabled = false;
            GetComponent<TTCameraLogic>().enabled = false;
            GetComponent<TTDrunk>().enabled = false;
            GetComponent<SofaWorldCore.Respawn>().enabled = false;
            cameraLogic.cameraTransform.gameObject.SetActive(false);

            // Set on other player the correct name above his head.
            if (photonView.Owner == null) Debug.LogError("Player's photonView.Owner returned null!");
            else
            {
                GetComponent<SofaWorldCore.PlayerLabel>().SetName(photonView.Owner.NickName);
            }
        }

        // Remove player name above head on my clients player
        if (photonView.IsMine && Photon.Pun.PhotonNetwork.IsConnected)
        {
            // When not connected at all, neither branch runs and every component stays enabled.
            GetComponent<SofaWorldCore.PlayerLabel>().SetName("");
            cameraLogic.UpdatePlayerModelLayer();
        }
    }

    int ParseEmoteButton()
    {
        // Parses the number of which emote button is preseeed. if none, is 0.
        for (int i = 0; i < 10; i++)
        {
            // Keys 0 to 9 on the keypad or number row return 1 to 10, e.g. Alpha3 returns 4, so 0
            // can mean no key.
            if ((Input.GetKeyDown(KeyCode.Keypad0 + i) | Input.GetKeyDown(KeyCode.Alpha0 + i))) return (i+1);
        }
        return 0;
    }

    bool IsEmoting()
    {
        return ani.GetCurrentAnimatorStateInfo(0).IsName("Emotes");
    }

    bool IsDancing()
    {
        return ani.GetCurrentAnimatorStateInfo(0).IsName("Dances");
    }

    void DoEmotes()
    {
        int emote = ParseEmoteButton();
        if (emote == 0) return;

        // Holding Run turns the key into a dance and clears Emote; otherwise it is an emote and
        // Dance is cleared.
        if(Input.GetButton("Run"))
        {
            ani.SetFloat("Dance", emote);
            ani.SetFloat("Emote", 0);
            ani.SetTrigger("StartDance");
            // A dance stops the model from turning toward the camera; the dance animation handles
            // rotation.
            modelRotating = false;
        } else {
            ani.SetFloat("Emote", emote);
            ani.SetFloat("Dance", 0);
            ani.SetTrigger("StartEmote");
        }
    }

    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // Dont control camera if player is not mine in multiplayer
        if (gameObject != TTStayinAlive.LocalPlayerInstance)
        {
            return;
        }

        Rigidbody body = hit.collider.attachedRigidbody;
        if (body != null && !body.isKinematic)
        {
            // Each contact frame adds the controller's full velocity to any non-kinematic body it
            // touches.
            body.velocity += hit.controller.velocity;
        }
    }

    void Update()
    {
        // Dont control camera if player is not mine in multiplayer
        if (gameObject != TTStayinAlive.LocalPlayerInstance)
        {
            return;
        }

        if(Input.GetKeyDown(KeyCode.CapsLock))
        {
            bRunDefaultToggle = !bRunDefaultToggle;
        }

        /**
         * Update movement
         */

        bool bIsChat = TTCameraLogic.IsChatPanelActive();

        if(!bIsChat)
        {
            DoEmotes();
        }
        
        // Emoting blocks movement and jumping like an open chat, but only after this frame's emote
        // keys were read.
        bIsChat |= IsEmoting();
        
        MoveMode mode = MoveMode.Stand;
        
        Vector3 direction = Vector3.zero;
        float speed = 0.0f;

        if (!bIsChat)
        {
            direction = new Vector3(Input.GetAxis("Horizontal"), 0.0f, Input.GetAxis("Vertical"));
            // Input must be longer than 0.5 to count, e.g. 0.4 forward alone stays Stand with zero
            // speed and no turning.
            if (direction.sqrMagnitude > 0.25f)
            {
                if (bRunDefaultToggle)
                {
                    mode = Input.GetButton("Run") ? MoveMode.Walk : MoveMode.Run;
                }
                else
                {
                    mode = Input.GetButton("Run") ? MoveMode.Run : MoveMode.Walk;
                }
                
                // The mode also feeds the animator Speed parameter below as 0, 0.5 or 1 for Stand,
                // Walk and Run.
                speed = (mode == MoveMode.Run ? runSpeed : walkSpeed);
                // Input is turned by the camera yaw, so forward moves where the camera faces on
                // the horizontal plane.
                direction = cameraYaw.TransformDirection(direction);
                modelRotating = true;
            }

        }


        // apply direction and speed on the character controller and update the Animator
        Vector3 velocity = direction * speed;
        // Gravity accumulates every frame, grounded or not; the reset after Move leaves a small
        // downward push each frame that keeps the controller pressed to the ground.
        verticalSpeed += Physics.gravity * Time.deltaTime;
        velocity += verticalSpeed;
        cc.Move(velocity * Time.deltaTime);

        // reset vertical speed if on the ground
        if (cc.isGrounded)
        {
            // jump!
            if (!bIsChat && Input.GetButton("Jump"))
            {
                // A jump sets vertical speed to jumpForce against gravity, e.g. upward 4 with the
                // default values and downward gravity.
                verticalSpeed = Physics.gravity.normalized * -jumpForce;
            }
            else
            {
                // Landing clears the fall speed built up in the air.
                verticalSpeed = Vector3.zero;
            }

            
        }

        /**
         * Update rotation
         */

        // update model rotation to match camera rotation
        float angle = MathUtil.ModAngle(Vector3.Angle(modelTransform.forward, cameraYaw.forward));
        
        // Vector3.Angle gives 0 to 180, and the cross product's y sign makes it signed: positive
        // when the camera yaw is turned to the model's right.
        if (angle != 0) angle *= Mathf.Sign(Vector3.Cross(modelTransform.forward, cameraYaw.forward).y);
        
        // Zeroing the angle keeps a dance from starting a turn or tilting the head layers.
        if(IsDancing())
        {
            // Dancing animation controls rotation itself
            angle = 0.0f;
        }
        
        if (modelRotating)
        {
            
            // Eases the model toward the camera yaw and measures the gap again, so turning stops
            // in the same frame it falls under 1 degree.
            modelTransform.rotation = QuaternionUtil.SmoothDamp(modelTransform.rotation, cameraYaw.rotation, ref modelAngularVelocity, modelSmoothTime);
            
            angle = MathUtil.ModAngle(Vector3.Angle(modelTransform.forward, cameraYaw.forward));
            if (angle != 0) angle *= Mathf.Sign(Vector3.Cross(modelTransform.forward, cameraYaw.forward).y);

            if (Mathf.Abs(angle) < 1f)
            {
                modelRotating = false;
            }
            

        } else if(angle > headThreshold || angle < -headThreshold)
        {
            // Standing still, the model turns only when the gap passes headThreshold either way,
            // e.g. 45 degrees by default, so small camera moves don't turn the body.
            modelRotating = true;
        }

        // Layer 1 weights left turns and layer 2 right turns, e.g. an angle of -45 gives layer 1 a
        // weight of 0.5 and layer 2 a weight of 0.
        ani.SetLayerWeight(1, Mathf.Clamp01(-angle / 90f));
        ani.SetLayerWeight(2, Mathf.Clamp01(angle / 90f));

        // set animator values
        ani.SetFloat("Speed", (int)mode * 0.5f);

        // Any walking or running clears the Dance parameter.
        if(mode != MoveMode.Stand)
        {
            // Stop dancing
            ani.SetFloat("Dance", 0.0f);
        }
    }
    
}
