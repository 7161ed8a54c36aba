/*
 * Builds the whole test world in code for Example.Main. Load connects under the given nickname and
 * reloads the account role, then creates a prefab holder, the local player, a remote copy named
 * Henk, 42 okkies, the world and the HUD. Each root comes from Part, gets its children from Child,
 * its components from AddComponent and its private wiring from Set, and only then is activated.
 * The prefab holder is never activated, so the golf cart and beer stay templates. World must be
 * built before Hud, which looks up MiniMapCamera by name.
 */
using System.Linq;
using System.Reflection;
using EVP;
using Photon.Pun;
using Photon.Realtime;
using SofaWorldCore;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// Builds the scene that Unity would load: each part inactive, its fields set, then active. Art is blank placeholders.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Seconds per simulated frame; Example passes it to Host.Frame, so 50 frames make one second
    /// (50 × 0.02 = 1).
    /// </summary>
    public const float FrameTime = 0.02f;
    /// <summary>
    /// ViewID of the local player's view; the remote copy uses 2 and the party speaker 3, and the
    /// PhotonView used here keeps one stream per ID, so the IDs must differ.
    /// </summary>
    public const int LocalViewID = 1;

    /// <summary>
    /// Connects as the game's launcher does, then loads the scene. Saved prefs stay.
    /// </summary>
    public static void Load(string nickName)
    {
        // Set before ReloadAccountData, which looks the role up by PhotonNetwork.NickName.
        PhotonNetwork.NickName = nickName;
        PhotonNetwork.ConnectUsingSettings();
        PlayerData.currentUser.ReloadAccountData();
        PlayerStateInfo.isInMenu = false;

        // Never activated, so its children only serve as templates; Example.Named can still find
        // them because Resources.FindObjectsOfTypeAll includes inactive objects.
        var prefabs = Part("Prefabs", 0, 0, 0);
        var cart = Child("GolfCart", prefabs, 0, 0, 0);
        // Colliders take their box from the lossy scale, so the cart's box is 1.5 wide, 1.5 high
        // and 2.5 long.
        cart.transform.localScale = new Vector3(1.5f, 1.5f, 2.5f);
        cart.AddComponent<Rigidbody>();
        cart.AddComponent<BoxCollider>();
        cart.AddComponent<VehicleController>().wheels = Enumerable.Range(0, 4).Select(i => new Wheel()).ToArray();
        // Four empty slots, as many as the car meshes each player object carries.
        cart.AddComponent<VehicleDamage>().meshes = new MeshFilter[4];
        cart.AddComponent<VehicleVisualEffects>();
        var beer = Child("Beer", prefabs, 0, 0, 0);
        beer.transform.localScale = Vector3.one * 0.1f;
        // Disabled colliders are left out of Raycast and overlap tests, so the beer is never hit.
        beer.AddComponent<BoxCollider>().enabled = false;
        Set(beer.AddComponent<DrinkInfo>(), "numSwigs", 3, "drunkenPerSwig", 0.2f);

        // Owned by PhotonNetwork.LocalPlayer, so its view is IsMine and PlayerRemoteSetup records
        // it as the local player when it wakes.
        Player(PhotonNetwork.LocalPlayer, LocalViewID, new Vector3(20, 0, 0), cart).SetActive(true);
        // A different Player object, so this copy's view is not IsMine and only reads the stream
        // for ViewID 2, which no client here writes.
        Player(new Player("Henk"), 2, new Vector3(25, 0, -5), cart).SetActive(true);
        Okkies(42).SetActive(true);
        World().SetActive(true);
        Hud().SetActive(true);
    }

    /// <summary>
    /// A player as its prefab holds it, inactive: the owner's own, or another client's copy.
    /// </summary>
    public static GameObject Player(Player owner, int viewID, Vector3 position, GameObject golfCartPrefab)
    {
        var root = Part(owner == PhotonNetwork.LocalPlayer ? "Player" : "Player_" + owner.NickName, position.x, position.y, position.z);
        root.layer = LayerMask.NameToLayer("Player");
        var view = root.AddComponent<PhotonView>();
        view.ViewID = viewID;
        // Ownership is set while the object is still inactive, before PlayerRemoteSetup.Awake
        // checks photonView.IsMine.
        view.TransferOwnership(owner);
        root.AddComponent<CharacterController>();
        root.AddComponent<Rigidbody>();
        root.AddComponent<AudioSource>();
        var networkCollider = root.AddComponent<BoxCollider>();
        // Starts disabled; TTPlayerLogic receives it as networkCollider.
        networkCollider.enabled = false;
        var constraint = root.AddComponent<ParentConstraint>();
        constraint.AddSource(new ConstraintSource { weight = 1 });
        constraint.enabled = false;

        var characters = Child("Characters", root, 0, 0, 0);
        var model = Child("Model", characters, 0, 0, 0);
        var animator = model.AddComponent<Animator>();
        var female = Child("Female", model, 0, 0, 0);
        var male = Child("Male", model, 0, 0, 0);
        // Only the female model starts active, matching the female controller set on the animator
        // below.
        male.SetActive(false);
        // Two hair renderers under each model, in the order female, male, female, male, each with
        // its own material; TTStayinAlive receives this order as hairMaterials.
        var hair = new[] { female, male, female, male }.Select(m => Child("Hair", m, 0, 1.7f, 0).AddComponent<MeshRenderer>()).ToArray();
        foreach (var h in hair)
            h.materials = new[] { new Material() };
        var bottleParent = Child("BeerBottleParent", model, 0.3f, 1.2f, 0.2f);
        var car = Child("CarModel", characters, 0, 0, 0);
        car.SetActive(false);
        // The order fixes the indexes used for PlayerGTA below: 0 to 3 are the wheels front left,
        // front right, back left and back right, and 4 is the steering wheel.
        var carParts = new[] { "WheelFL", "WheelFR", "WheelBL", "WheelBR", "SteeringWheel" }.Select(n => Child(n, car, 0, 0, 0).transform).ToArray();
        // Indexes 0 to 3 go to PlayerGTA as body, seat, logo and windshield.
        var meshes = new[] { "Body", "Seat", "Logo", "Windshield" }.Select(n => Child(n, car, 0, 0, 0).AddComponent<MeshFilter>()).ToArray();
        var front = Child("FrontLight", car, 0, 0, 1);
        var brake = Child("BrakeLight", car, 0, 0, -1);

        var yaw = Child("CameraYaw", root, 0, 1.6f, 0);
        var pitch = Child("CameraPitch", yaw, 0, 0, 0);
        var fpsTarget = Child("FPStarget", pitch, 0, 0, 0.2f);
        // The camera starts at this target's spot: yaw height 1.6 plus 0.5 gives 2.1 up and 3
        // back, the same as the Camera child below.
        var tpsTarget = Child("TPStarget", pitch, 0, 0.5f, -3);
        var camera = Child("Camera", root, 0, 2.1f, -3);
        // Both players carry a camera tagged MainCamera, so Camera.main gives whichever active one
        // its lookup meets first.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<VehicleCameraController>().enabled = false;
        var listener = camera.AddComponent<AudioListener>();
        // Both start hidden and go to TTStayinAlive as snorren.
        var snore = new[] { Child("Snor", model, 0, 1.8f, 0.1f), Child("SnorZ", model, 0, 2.2f, 0) };
        foreach (var s in snore)
            s.SetActive(false);
        var vomit = Child("Vomit", model, 0, 1.5f, 0.2f).AddComponent<ParticleSystem>();
        // A fresh profile with Bloom settings added, passed to TTDrunk as post.
        var post = Child("PostProcess", root, 0, 0, 0).AddComponent<PostProcessVolume>();
        post.profile = new PostProcessProfile();
        post.profile.AddSettings<Bloom>();
        var label = Child("Label", root, 0, 2.2f, 0).AddComponent<Text>();

        var maleAnimator = new RuntimeAnimatorController { name = "Male" };
        var femaleAnimator = new RuntimeAnimatorController { name = "Female" };
        animator.runtimeAnimatorController = femaleAnimator;
        var clothes = Child("DorlezaClothes", male, 0, 1, 0).AddComponent<SkinnedMeshRenderer>();
        // Each pair is a field name and its value; names must match the component's fields
        // exactly, as spelled there.
        Set(root.AddComponent<TTStayinAlive>(), "photonView", view, "snorren", snore, "hairMaterials", hair, "animator", animator,
            "maleAnimator", maleAnimator, "femaleAnimator", femaleAnimator, "dorlezaClothes", clothes, "dorlezaClothesMatarials", new[] { new Material() });
        Set(root.AddComponent<TTPlayerLogic>(), "cameraYaw", yaw.transform, "modelTransform", model.transform, "photonView", view,
            "audioListener", listener, "networkCollider", networkCollider);
        Set(root.AddComponent<TTCameraLogic>(), "cameraTransform", camera.transform, "FPStarget", fpsTarget.transform, "TPStarget", tpsTarget.transform,
            "cameraPitch", pitch.transform, "cameraYaw", yaw.transform, "modelTransforms", new[] { female.transform, male.transform });
        Set(root.AddComponent<TTDrunk>(), "vomit", vomit, "post", post, "saturationTime", 10f, "soberRate", 60f, "beerBottleParent", bottleParent.transform,
            "cameraTransform", camera.transform, "slurpSounds", new[] { Clip("Slurp", 1) }, "animator", animator);
        // The PhotonView here serializes every IPunObservable on its own object, so KutPhoton's
        // mode flag travels on this player's view.
        var kutPhoton = root.AddComponent<Photon.Pun.Demo.Procedural.KutPhoton>();
        var customization = root.AddComponent<PlayerCustomization>();
        Set(root.AddComponent<PlayerGTA>(), "parentConstraint", constraint, "cameraYaw", yaw.transform, "animator", animator, "kutPhoton", kutPhoton,
            "characters", characters, "carModel", car, "golfCartPrefab", golfCartPrefab, "humanModel", model, "pc", customization,
            "wheel_f_l", carParts[0], "wheel_f_r", carParts[1], "wheel_b_l", carParts[2], "wheel_b_r", carParts[3], "wheelRotation", carParts[4],
            "body", meshes[0], "seat", meshes[1], "logo", meshes[2], "windshield", meshes[3],
            "frontRenderer", front.AddComponent<MeshRenderer>(), "frontLight", front.AddComponent<Light>(),
            "brakeRenderer", brake.AddComponent<MeshRenderer>(), "brakeLight", brake.AddComponent<Light>());
        var remoteSetup = root.AddComponent<PlayerRemoteSetup>();
        // Lives on the Characters child but points back at the root's PlayerRemoteSetup through
        // its pfff field.
        Set(characters.AddComponent<PlayerRemoteSetupOnDestroy>(), "pfff", remoteSetup);
        root.AddComponent<PlayerAnimator>();
        Set(root.AddComponent<PlayerLabel>(), "text", label);
        root.AddComponent<Respawn>();
        root.AddComponent<CameraZoomControl>();
        return root;
    }

    /// <summary>
    /// The secret okkies in a row ahead of the player's camera, so that each E collects the next.
    /// </summary>
    static GameObject Okkies(int count)
    {
        var root = Part("SecretOkkies", 0, 0, 0);
        root.AddComponent<AudioSource>();
        for (int i = 0; i < count; i++)
        {
            // Group i sits at x 20, height 2.1, z 5 + 0.5i, which is the local player's x and its
            // starting camera height. So Okkie0 is at z 5 and Okkie41 at z 25.5, each 0.3 wide and
            // 0.5 apart, in one straight line.
            var group = Child("OkkieGroup" + i, root, 20, 2.1f, 5 + 0.5f * i);
            var okkie = Child("Okkie" + i, group, 0, 0, 0);
            // Its own layer, which a raycast mask can pick out.
            okkie.layer = LayerMask.NameToLayer("SecretOkkie");
            okkie.transform.localScale = Vector3.one * 0.3f;
            okkie.AddComponent<BoxCollider>();
            // Inactive child handed to the Okkie as interactable.
            var interactable = Child("Interactable", okkie, 0, 1, 0);
            interactable.SetActive(false);
            okkie.AddComponent<Okkie>().interactable = interactable;
            Child("Marker", group, 0, 0, 0).SetActive(false);
        }
        root.AddComponent<SecretOkkieSniper>().okkieSounds = new[] { Clip("Oooh", 1) };
        return root;
    }

    static GameObject World()
    {
        var root = Part("World", 0, 0, 0);

        var track = Child("TimeTrial", root, 0, 0, 0);
        // Array order is the order handed to TimeTrialTrack as checkpointsInOrder; each checkpoint
        // is a 6-unit trigger box.
        var checkpoints = new[] { new Vector3(40, 0, 20), new Vector3(60, 0, 20), new Vector3(60, 0, -20) }.Select((p, i) =>
        {
            var checkpoint = Trigger(Child("Checkpoint" + i, track, p.x, p.y, p.z), 6);
            return checkpoint.AddComponent<TimeTrialCheckpoint>();
        }).ToArray();
        Set(track.AddComponent<TimeTrialTrack>(), "checkpointsInOrder", checkpoints, "trialName", "Golfbaan");

        var destination = Child("PortalDestination", root, 80, 0, 80);
        // Turned 90 degrees about the vertical axis; the Portal receives this transform as its
        // destination.
        destination.transform.localRotation = Quaternion.Euler(0, 90, 0);
        Trigger(Child("Portal", root, 30, 0, -10), 2).AddComponent<Portal>().destination = destination.transform;

        Child("Photon_PartySpeaker_Spawner", root, 30, 0.5f, 5);
        var speaker = Child("PartySpeaker", root, 30, 0.5f, 5);
        // No owner is set, so this view counts as IsMine on this client.
        speaker.AddComponent<PhotonView>().ViewID = 3;
        speaker.AddComponent<Rigidbody>();
        speaker.AddComponent<BoxCollider>();
        // The speaker keeps scale 1, so the trigger child's box is 3 units wide.
        var speakerTrigger = Trigger(Child("PartySpeakerTrigger", speaker, 0, 0, 0), 3).AddComponent<PlayerTrigger>();
        speaker.AddComponent<PickupItem>().theTrigger = speakerTrigger;

        var jukebox = Trigger(Child("Jukebox", root, 35, 0, 12), 4);
        jukebox.AddComponent<AudioSource>();
        jukebox.AddComponent<OnEPlaySound>().myMusic = new[] { Clip("Polka", 30), Clip("Schlager", 40) };

        var ambient = Child("AmbientSound", root, 0, 0, 0);
        ambient.AddComponent<AudioSource>();
        Set(ambient.AddComponent<PlayRandomSound>(), "myMusic", new[] { Clip("Birds", 20), Clip("Wind", 30) }, "timeBetweenClips", 900f);

        var rig = Child("MiniMapRig", root, 0, 0, 0);
        // With Unity's rotation convention, the child at local z -100 ends up 100 above the
        // origin, facing straight down.
        rig.transform.localRotation = Quaternion.Euler(90, 0, 0);
        var mapCamera = Child("MiniMapCamera", rig, 0, 0, -100).AddComponent<Camera>();
        // An orthographic size of 50 shows 100 units top to bottom, rendered into a 256 by 256
        // texture.
        mapCamera.orthographicSize = 50;
        mapCamera.targetTexture = new RenderTexture(256, 256, 0);
        return root;
    }

    static GameObject Hud()
    {
        var root = Part("HUD", 0, 0, 0);
        // Example.Main finds this object by name and prints each new text its Text shows.
        var announcement = Child("Announcement", root, 0, 0, 0);
        announcement.AddComponent<Announcement>().text = announcement.AddComponent<Text>();
        var chat = Child("ChatPanel", root, 0, 0, 0);
        chat.tag = "ChatPanelTag";
        chat.SetActive(false);
        Child("SettingsMenu", root, 0, 0, 0).AddComponent<SettingsManager>().gameObject.SetActive(false);
        var admin = Child("AdminPanel", root, 0, 0, 0);
        Set(admin.AddComponent<RPCController>(),
            "inputAnnouncement", Child("AnnouncementInput", admin, 0, 0, 0).AddComponent<Text>(),
            "inputDisconnect", Child("DisconnectInput", admin, 0, 0, 0).AddComponent<Text>(),
            "inputDisconnectAll", Child("DisconnectAllInput", admin, 0, 0, 0).AddComponent<Text>(),
            "inputUpdateAccountData", Child("UpdateAccountDataInput", admin, 0, 0, 0).AddComponent<Text>());
        Child("QuitButton", root, 0, 0, 0).AddComponent<Quit>();

        // Built with a RectTransform from the start, which the cast below needs; Child would give
        // a plain Transform.
        var map = new GameObject("MiniMap", typeof(RectTransform), typeof(EventTrigger));
        map.transform.parent = root.transform;
        map.transform.localPosition = new Vector3(100, 100, 0);
        ((RectTransform)map.transform).sizeDelta = new Vector2(200, 200);
        // MiniMapCamera is created by World, which Load builds and activates before this.
        var mapCamera = GameObject.Find("MiniMapCamera").GetComponent<Camera>();
        // cameraBounds spans -150 to 150 on both axes, 300 across.
        Set(map.AddComponent<MiniMapCameraController>(), "cameraBounds", new Rect(-150, -150, 300, 300), "cameraTransform", mapCamera.transform,
            "camera", mapCamera, "minZoom", 5f, "zoomSpeed", 10f, "panSpeed", 1f, "iconMaterials", new[] { new Material() });
        return root;
    }

    static GameObject Part(string name, float x, float y, float z)
    {
        // Created inactive, so components added later don't wake until Load activates the part.
        var part = new GameObject(name);
        part.SetActive(false);
        // A part has no parent, so its local position is its world position.
        part.transform.localPosition = new Vector3(x, y, z);
        return part;
    }

    static GameObject Child(string name, GameObject parent, float x, float y, float z)
    {
        var child = new GameObject(name);
        // Children stay active themselves but inherit the inactive state of their part.
        child.transform.parent = parent.transform;
        child.transform.localPosition = new Vector3(x, y, z);
        return child;
    }

    static GameObject Trigger(GameObject go, float size)
    {
        // Boxes come from the lossy scale, so size is the edge length when the parents are
        // unscaled.
        go.transform.localScale = Vector3.one * size;
        go.AddComponent<BoxCollider>().isTrigger = true;
        return go;
    }

    static AudioClip Clip(string name, int seconds)
    {
        // Mono at 44100 Hz, and the clip's length is samples divided by frequency. So
        // Clip("Polka", 30) is 1,323,000 samples and 30 seconds long.
        return AudioClip.Create(name, seconds * 44100, 1, 44100, false);
    }

    // Sets fields as the scene file would, private ones too.
    static void Set(Component component, params object[] namesAndValues)
    {
        // Pairs are read two at a time. A name the type lacks makes GetField return null and
        // SetValue throw, and private fields of base classes are not found.
        for (int i = 0; i < namesAndValues.Length; i += 2)
            component.GetType().GetField((string)namesAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(component, namesAndValues[i + 1]);
    }
}
