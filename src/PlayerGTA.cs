/*
 * Switches the local player between walking and driving a golf cart, and mirrors the car state for
 * remote players from kutPhoton.isCar. Locally, the ToggleVehicle button is gated by
 * VehicleLocked, the menu flag, a one-second cooldown and a no-drive box, and driving into that
 * box forces the player out. Car mode spawns the cart, retargets the parent constraint to it,
 * wires this player's own wheel, mesh and light objects into the cart's EVP components, and turns
 * the walking components off. Human mode reverses this and destroys the cart.
 */
using Photon.Pun.Demo.Procedural;
using SofaWorldCore;
using UnityEngine;
using UnityEngine.Animations;

public class PlayerGTA : Player_MonoBehaviour
{

    [SerializeField] private ParentConstraint parentConstraint;
    [SerializeField] private Transform cameraYaw;
    [SerializeField] private Animator animator;
    [SerializeField] private KutPhoton kutPhoton;
    [SerializeField] private GameObject characters;
    [SerializeField] public GameObject carModel;
    [SerializeField] private GameObject golfCartPrefab;
    [SerializeField] public GameObject humanModel;
    private GameObject carInstance;


    /// <summary>
    /// Static so that checkpoints can reach it. It holds the local cart's collider while driving
    /// and is null while walking.
    /// </summary>
    private static Collider _localPlayerCarColliderCache;
    public static Collider LocalPlayerCarCollider()
    {
        return _localPlayerCarColliderCache;
    }

    /// <summary>
    /// Counts down each frame. A toggle needs it below 0 and then sets it to 1 s, so at most one
    /// toggle happens per second.
    /// </summary>
    private float altTimeout;

    



    public PlayerMode GetPlayerMode()
    {
        return playerMode;
    }

    public enum PlayerMode
    {
        Human,
        Car
    }

    /// <summary>
    /// An axis-aligned box spanning x -60..9, y -10..30 and z -65..50, tested with strict
    /// comparisons, so points on its faces count as outside.
    /// </summary>
    private Vector3 noDrivingBoxStart = new Vector3(-60, -10, -65);
    private Vector3 noDrivingBoxEnd = new Vector3(9.0f, 30.0f, 50.0f);


    private PlayerMode playerMode = PlayerMode.Human;

    [SerializeField] private PlayerCustomization pc;

    [SerializeField] Transform wheel_f_l;
    [SerializeField] Transform wheel_f_r;
    [SerializeField] Transform wheel_b_l;
    [SerializeField] Transform wheel_b_r;

    [SerializeField] Transform wheelRotation;

    [SerializeField] MeshFilter body;
    [SerializeField] MeshFilter seat;
    [SerializeField] MeshFilter logo;
    [SerializeField] MeshFilter windshield;

    [SerializeField] MeshRenderer frontRenderer;
    [SerializeField] Light frontLight;

    [SerializeField] MeshRenderer brakeRenderer;
    [SerializeField] Light brakeLight;

    /// <summary>
    /// Runs every frame for remote players. It mirrors the seat pose and scale that the local mode
    /// switches set, but drives the animator with floats instead of triggers.
    /// </summary>
    private void UpdateNetworked()
    {
        bool isCar = kutPhoton.isCar;
        
        if (isCar )
        {
            humanModel.transform.localPosition = new Vector3(-0.26f, 0.26f, -0.11f);
            humanModel.transform.localScale = Vector3.one * 0.85f;
            animator.SetFloat("EnterCar", 1);
            animator.SetFloat("ExitCar", 0);
        }
        else
        {

            // Mathf.Lerp clamps scenePoints to 0..1, so 0.5 gives 0.95 and anything above 1 gives
            // 1.05.
            humanModel.transform.localScale = Mathf.Lerp(0.85f, 1.05f, pc.scenePoints) * Vector3.one;
            humanModel.transform.localPosition = Vector3.zero;
            animator.SetFloat("EnterCar", 0);
            animator.SetFloat("ExitCar", 1);
        }

        carModel.SetActive(isCar);


    }





    void Start()
    {
        ShowMouse(SofaWorldCore.PlayerStateInfo.isInMenu);
    }

    private void Update()
    {
        altTimeout -= Time.deltaTime;

        // Remote copies stop here, so input never affects them.
        if (isLocalPlayer == false)
        {
            UpdateNetworked();

            return;
        }

        PlayerAnimator.UpdateTriggers(animator);

        if (Input.GetButtonDown("ToggleVehicle") && VehicleLocked() == false && SofaWorldCore.PlayerStateInfo.isInMenu == false && altTimeout < 0)
        {
            altTimeout = 1.0f;

            if (InNoDriveVolume() == false)
            {
                // Lifts the player 2 units along its own up axis before the switch.
                transform.Translate(new Vector3(0, 2.0f, 0));

                if (playerMode == PlayerMode.Car)
                    playerMode = PlayerMode.Human;
                else
                    playerMode = PlayerMode.Car;

                SetPlayerMode(playerMode);
            }
            else
            {
                Announcement.announcement = "Niet met uw auto op het gazon!";
            }
        }

        // Catches driving into the box after it happens and forces walking once, since playerMode
        // then becomes Human.
        if (playerMode == PlayerMode.Car && InNoDriveVolume() == true)
        {
            Announcement.announcement = "Niet met uw auto op het gazon!";
            SetPlayerMode(PlayerMode.Human);
        }

        // Keeps cursor visibility and lock in line with the menu flag, changing them only when
        // they differ.
        if (Cursor.visible != SofaWorldCore.PlayerStateInfo.isInMenu)
            ShowMouse(SofaWorldCore.PlayerStateInfo.isInMenu);
    }

    void ShowMouse(bool show)
    {
        if (show)
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }
        else
        {
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }
    }

    /// <summary>
    /// The vehicle is unlocked for the Henk role or once OkkiesFound reports 15 or more; otherwise
    /// it stays locked.
    /// </summary>
    bool VehicleLocked()
    {
        if (PlayerData.currentUser.accountData.role == AccountData.Role.Henk)
            return false;

        if (SecretOkkieSniper.OkkiesFound() >= 15)
            return false;

        return true;
    }

    bool InNoDriveVolume()
    {
        if (transform.position.x > noDrivingBoxStart.x && transform.position.x < noDrivingBoxEnd.x)
        {
            if (transform.position.y > noDrivingBoxStart.y && transform.position.y < noDrivingBoxEnd.y)
            {
                if (transform.position.z > noDrivingBoxStart.z && transform.position.z < noDrivingBoxEnd.z)
                {
                    return true;
                }
            }
        }

        return false;
    }

    private void SetPlayerMode(PlayerMode mode)
    {
        playerMode = mode;

        switch (playerMode)
        {
            case PlayerMode.Human:
                SetPlayerModeHuman();
                break;
            case PlayerMode.Car:
                SetPlayerModeCar();
                break;
            default:
                Debug.LogError("Invallid playermode");
                break;
        }
    }

    /// <summary>
    /// Expects carInstance to exist, which holds because this method is reached only from car mode.
    /// </summary>
    private void SetPlayerModeHuman()
    {
        Camera.main.GetComponent<EVP.VehicleCameraController>().enabled = false;

        humanModel.transform.localScale = Mathf.Lerp(0.85f, 1.05f, pc.scenePoints) * Vector3.one;

        parentConstraint.enabled = false;

        carInstance.GetComponent<EVP.VehicleDamage>().enabled = false;
        // Cleared before the destroy so that checkpoints stop matching the cart.
        _localPlayerCarColliderCache = null;
        Destroy(carInstance);

        humanModel.transform.localPosition = Vector3.zero;
        // Moves the root's rotation onto the characters child and zeroes the root, so the walking
        // model keeps the heading the root had while driving.
        var playerRotation = transform.localRotation;
        transform.localRotation = Quaternion.identity;
        characters.transform.localRotation = playerRotation;
        carModel.SetActive(false);
        GetComponent<Rigidbody>().detectCollisions = true;
        GetComponent<TTPlayerLogic>().enabled = true;
        GetComponent<PlayerAnimator>().enabled = true;
        GetComponent<CharacterController>().enabled = true;

        // Starts the third-person yaw at the driving camera's heading.
        cameraYaw.rotation = Quaternion.AngleAxis(Camera.main.transform.eulerAngles.y, Vector3.up);
        GetComponent<TTCameraLogic>().enabled = true;
        GetComponent<CameraZoomControl>().enabled = true;

        PlayerAnimator.SetTrigger("ExitCar");
    }

    public void ResetCar(Transform dest)
    {
        // Ignored while walking, since there is then no cart to move.
        if (playerMode != PlayerMode.Car)
            return;

        carInstance.transform.position = dest.transform.position;
        carInstance.transform.rotation = dest.transform.rotation;
        carInstance.GetComponent<EVP.VehicleController>().ResetVehicle();
    }

    private void SetPlayerModeCar()
    {
        // Fix camera
        GetComponent<CameraZoomControl>().enabled = false;
        GetComponent<TTCameraLogic>().enabled = false;

        GetComponent<CharacterController>().enabled = false;
        GetComponent<TTPlayerLogic>().enabled = false;
        GetComponent<PlayerAnimator>().enabled = false;
        GetComponent<Rigidbody>().detectCollisions = false; // false -> Disables collision detection


        carModel.SetActive(true);

        // Spawned at the player's position with the walking model's facing.
        carInstance = Instantiate(golfCartPrefab, transform.position, characters.transform.rotation);
        _localPlayerCarColliderCache = carInstance.GetComponent<Collider>();


        // Retargets constraint source 0 to the cart so the constrained object follows it. The
        // constraint needs at least one source.
        ConstraintSource constraintSource = parentConstraint.GetSource(0);
        constraintSource.sourceTransform = carInstance.transform;
        parentConstraint.SetSource(0, constraintSource);
        parentConstraint.enabled = true;

        var vc = carInstance.GetComponent<EVP.VehicleController>();
        // Indices 0 to 3 must exist in the prefab's wheel list, ordered front-left, front-right,
        // back-left, back-right.
        vc.wheels[0].wheelTransform = wheel_f_l;
        vc.wheels[1].wheelTransform = wheel_f_r;
        vc.wheels[2].wheelTransform = wheel_b_l;
        vc.wheels[3].wheelTransform = wheel_b_r;

        var vd = carInstance.GetComponent<EVP.VehicleDamage>();


        // Points the cart's damage component at this player's body, seat, logo and windshield
        // meshes; OnMeshesChanged runs below, after all of them are set.
        vd.meshes[0] = body;
        vd.meshes[1] = seat;
        vd.meshes[2] = logo;
        vd.meshes[3] = windshield;


        var vfx = carInstance.GetComponent<EVP.VehicleVisualEffects>();
        vfx.steeringWheel = wheelRotation;

        vfx.brakesRenderer = brakeRenderer;
        vfx.frontRenderer = frontRenderer;

        vfx.frontLight = frontLight;
        vfx.brakeLight = brakeLight;

        vd.OnMeshesChanged();

        // Reset after its facing was used for the spawn; SetPlayerModeHuman later moves the root's
        // rotation back onto it.
        characters.transform.localRotation = Quaternion.identity;

        // The same seat pose that UpdateNetworked applies to remote drivers.
        humanModel.transform.localPosition = new Vector3(-0.26f, 0.26f, -0.11f);
        humanModel.transform.localScale = Vector3.one * 0.85f;
        var vcc = Camera.main.GetComponent<EVP.VehicleCameraController>();
        vcc.target = carInstance.transform;
        vcc.enabled = true;


        PlayerAnimator.SetTrigger("EnterCar");
    }
}
