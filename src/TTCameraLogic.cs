/*
 * Drives the local player's camera: mouse Y tilts a pitch transform within limits, mouse X turns a
 * yaw transform, and the scroll wheel switches between first and third person. Each Update the
 * camera eases its position and rotation toward the current mode's target, keeping linear and
 * angular velocity in fields between frames. The player model goes on layer 11 in first person and
 * layer 0 otherwise, and the chat panel found by tag is cached for a static query.
 */
using UnityEngine;

public class TTCameraLogic : MonoBehaviour
{

    public float pitchSpeed = -360f;
    public float yawSpeed = 720f;
    public float cameraSmoothTime = 0.01f;
    public Vector2 pitchLimits = new Vector2(-45f, 75f);

    public enum CameraMode { FPS = 0, TPS = 1 };

    public Transform cameraTransform;
    public Transform FPStarget;
    public Transform TPStarget;

    public Transform cameraPitch;
    public Transform cameraYaw;
    public Transform[] modelTransforms;

    private float pitch;

    [HideInInspector]
    public CameraMode cameraMode = CameraMode.TPS;

    private Quaternion cameraAngularVelocity = Quaternion.identity;
    private Vector3 cameraVelocity = Vector3.zero;

    private TTPlayerLogic player;

    private static GameObject chatPanel = null;

    /// <summary>
    /// The panel is looked up once and cached; while no object has the tag the search repeats on
    /// each call and the result is false.
    /// </summary>
    public static bool IsChatPanelActive()
    {
        if (chatPanel == null)
        {
            chatPanel = GameObject.FindGameObjectWithTag("ChatPanelTag");
        }
        return (chatPanel && chatPanel.activeInHierarchy);
    }

    public void UpdatePlayerModelLayer()
    {
        // Layer 11 in first person, 0 in third person; called after each mode change so the model
        // follows the mode.
        foreach (var t in modelTransforms)
            t.gameObject.layer = (cameraMode == CameraMode.FPS ? 11 : 0);
    }

    void Start()
    {
        player = GetComponent<TTPlayerLogic>();
        // localRotation eulerAngles.x lies in 0 to 360; ClampAngle later wraps it, e.g. 350
        // becomes -10 before clamping.
        pitch = cameraPitch.localRotation.eulerAngles.x;
        // Saved sensitivities replace the inspector speeds when present.
        yawSpeed = PlayerPrefs.HasKey("MouseXSensitivity") ? PlayerPrefs.GetFloat("MouseXSensitivity") : yawSpeed;
        pitchSpeed = PlayerPrefs.HasKey("MouseYSensitivity") ? PlayerPrefs.GetFloat("MouseYSensitivity") : pitchSpeed;
    }

    void CameraInput()
    {
        float scroll = Input.GetAxis("Mouse ScrollWheel");
        // Falls back to a second scroll axis only when the first reports no movement.
        if (scroll == 0.0f) scroll = Input.GetAxis("OLD_Mouse ScrollWheel");
        // Scrolling down selects third person, scrolling up first person, and no scroll leaves the
        // mode as is.
        if (scroll < 0.0f)
        {
            cameraMode = CameraMode.TPS;
            UpdatePlayerModelLayer();
        } else if (scroll > 0.0f)
        {
            cameraMode = CameraMode.FPS;
            UpdatePlayerModelLayer();
        }

        // Pitch change scales with frame time and pitchSpeed; with the default negative speed,
        // moving the mouse up lowers the pitch angle and tilts the view up.
        float my = Input.GetAxis("Mouse Y") * Time.deltaTime * pitchSpeed;
        // With limits -45 to 75, a pitch of 70 plus 10 wraps to 80 and clamps to 75.
        pitch = MathUtil.ClampAngle(pitch + my, pitchLimits);
        cameraPitch.localRotation = Quaternion.Euler(pitch, 0.0f, 0.0f);
        float mx = Input.GetAxis("Mouse X") * Time.deltaTime * yawSpeed;
        // Yaw has no limits and is applied as a relative rotation on the yaw transform.
        cameraYaw.Rotate(new Vector3(0.0f, mx, 0.0f));
    }

    void Update()
    {
        // Dont control camera if player is not mine in multiplayer
        if(gameObject != TTStayinAlive.LocalPlayerInstance)
        {
            return;
        }

        CameraInput();
        // Both modes share one velocity pair, so switching mode carries the camera's current
        // motion into the ease toward the new target.
        if (cameraMode == CameraMode.FPS)
        {
            cameraTransform.position = Vector3.SmoothDamp(cameraTransform.position, FPStarget.position, ref cameraVelocity, cameraSmoothTime);
            cameraTransform.rotation = QuaternionUtil.SmoothDamp(cameraTransform.rotation, FPStarget.rotation, ref cameraAngularVelocity, cameraSmoothTime);
        }
        else
        {
            cameraTransform.position = Vector3.SmoothDamp(cameraTransform.position, TPStarget.position, ref cameraVelocity, cameraSmoothTime);
            cameraTransform.rotation = QuaternionUtil.SmoothDamp(cameraTransform.rotation, TPStarget.rotation, ref cameraAngularVelocity, cameraSmoothTime);
        }
    }
}
