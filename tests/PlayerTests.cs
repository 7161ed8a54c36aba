/*
 * Covers the player character from spawn onward: model and animator choice by gender, saved
 * settings, walking, running, jumping, emotes, the third-person camera, portals, and how another
 * client's copy loses local control. Tests drive it with Host axes and buttons over fixed frame
 * counts, so the asserted distances and angles follow from per-frame speeds. GameScene.Player
 * builds a second player to show what other clients see.
 */
using Photon.Pun;
using Photon.Realtime;
using SofaWorldCore;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void LocalPlayerSpawnsWithGenderHairAndSavedSettings()
    {
        // The sensitivity must already be in prefs before load, because the spawn reads it into
        // yawSpeed.
        var player = Play.Load(saved: () => PlayerPrefs.SetFloat("MouseXSensitivity", 100f));
        var alive = player.GetComponent<TTStayinAlive>();
        var models = player.GetComponent<TTCameraLogic>().modelTransforms;

        Assert.Equal("Player", TTStayinAlive.LocalPlayerInstance.name);
        // Model 1 is the male model and model 0 the female one, and each is active only for its
        // gender.
        Assert.Equal(alive.bMale, models[1].gameObject.activeSelf);
        Assert.Equal(!alive.bMale, models[0].gameObject.activeSelf);
        Assert.Same(alive.bMale ? alive.maleAnimator : alive.femaleAnimator, alive.animator.runtimeAnimatorController);
        var hair = alive.hairMaterials[0];
        // Hair is either turned off or tinted away from plain white.
        Assert.True(!hair.enabled || !hair.materials[0].color.Equals(new Color(1, 1, 1)));
        Assert.Equal(100f, player.GetComponent<TTCameraLogic>().yawSpeed);
    }

    [Fact]
    public void SnoreAndDorlezaReachTheOtherClientsCopy()
    {
        var alive = Play.Load().GetComponent<TTStayinAlive>();
        alive.ActivateSnor();
        alive.BeDorleza();
        // The copy is made after both calls, so the state has to reach a player who joins later.
        var copy = GameScene.Player(new Player("Kopie"), GameScene.LocalViewID, new Vector3(0, 0, 30), null);
        copy.SetActive(true);
        Play.Frames(2);

        Assert.True(alive.snorren[0].activeSelf);
        Assert.Same(alive.dorlezaClothesMatarials, alive.dorlezaClothes.materials);
        var other = copy.GetComponent<TTStayinAlive>();
        // The copy comes out male with snorren[1] active, while the local player uses snorren[0].
        Assert.True(other.bMale && other.snorren[1].activeSelf);
        Assert.True(copy.GetComponent<TTCameraLogic>().modelTransforms[1].gameObject.activeSelf);
        Assert.Same(other.maleAnimator, other.animator.runtimeAnimatorController);
    }

    [Fact]
    public void WalksRunsAndJumps()
    {
        var player = Play.Load();
        var animator = player.GetComponent<TTStayinAlive>().animator;
        Host.SetAxis("Vertical", 1);
        Play.Frames(50);
        // Walking covers 1.5 units in 50 frames, with Speed at 0.5.
        Assert.Equal(1.5f, player.transform.position.z, 2);
        Assert.Equal(0.5f, animator.GetFloat("Speed"));

        Host.HoldButton("Run", true);
        Play.Frames(50);
        // Running adds 4.5 units over the same 50 frames, three times the walking distance.
        Assert.Equal(6f, player.transform.position.z, 2);

        Host.SetAxis("Vertical", 0);
        Host.HoldButton("Jump", true);
        Play.Frames(1);
        // One frame of Jump is enough: y rises above 0.2 within 10 frames and is back at 0 after
        // 50 more.
        Host.HoldButton("Jump", false);
        Play.Frames(10);
        Assert.True(player.transform.position.y > 0.2f);
        Play.Frames(50);
        Assert.Equal(0f, player.transform.position.y);
    }

    [Fact]
    public void CapsLockSwapsRunAndMovesAlongTheCameraYaw()
    {
        var player = Play.Load();
        player.GetComponent<TTPlayerLogic>().cameraYaw.Rotate(new Vector3(0, 90, 0));
        // Caps Lock swaps walking and running, so plain forward input now runs.
        Play.Press(KeyCode.CapsLock);
        Host.SetAxis("Vertical", 1);
        Play.Frames(50);
        // After the 90° yaw, forward is +x. The 4.5 units of 50 running frames put the start at x
        // 20, giving 24.5, and z stays unchanged.
        Assert.Equal(24.5f, player.transform.position.x, 2);
        Assert.Equal(0f, player.transform.position.z, 2);
    }

    [Fact]
    public void PushesRigidbodiesItWalksInto()
    {
        var player = Play.Load();
        var speaker = GameObject.Find("PartySpeaker");
        // The player starts just behind the speaker and walks toward +z into it.
        player.transform.position = new Vector3(30, 0, 3);
        Host.SetAxis("Vertical", 1);
        Play.Frames(40);
        Assert.True(speaker.GetComponent<Rigidbody>().velocity.z > 0);
    }

    [Fact]
    public void NumberKeysEmoteOrDanceAndEmotingOrChattingStopsWalking()
    {
        var player = Play.Load();
        var animator = player.GetComponent<TTStayinAlive>().animator;
        Play.Press(KeyCode.Alpha0 + 3);
        // Number keys are off by one: 3 sets Emote 4, and keypad 2 below sets Dance 3.
        Assert.Equal(4f, animator.GetFloat("Emote"));
        Assert.True(animator.GetBool("StartEmote"));

        Host.HoldButton("Run", true);
        Play.Press(KeyCode.Keypad0 + 2);
        Assert.Equal(3f, animator.GetFloat("Dance"));
        Assert.True(animator.GetBool("StartDance"));

        animator.Play("Emotes");
        Host.SetAxis("Vertical", 1);
        Play.Frames(10);
        animator.Play("Idle");
        Example.Named("ChatPanel").SetActive(true);
        Play.Frames(10);
        // Forward input does nothing in the Emotes state or while the chat panel is open, so z
        // never leaves 0.
        Assert.Equal(0f, player.transform.position.z);
    }

    [Fact]
    public void OtherPlayersCopyLosesControlsAndShowsNickname()
    {
        var mine = Play.Load();
        // Player_Henk is another player already in the scene after load.
        var copy = GameObject.Find("Player_Henk");

        Assert.False(copy.GetComponent<CharacterController>().enabled);
        Assert.False(copy.GetComponent<TTPlayerLogic>().audioListener.enabled);
        Assert.False(copy.GetComponent<TTCameraLogic>().enabled || copy.GetComponent<TTDrunk>().enabled || copy.GetComponent<Respawn>().enabled);
        Assert.False(copy.GetComponent<TTCameraLogic>().cameraTransform.gameObject.activeSelf);
        // The network collider stays on even though the copy's CharacterController is off.
        Assert.True(copy.GetComponent<TTPlayerLogic>().networkCollider.enabled);
        Assert.Equal("Henk", copy.GetComponent<PlayerLabel>().text.text);
        // The local player's own label is empty; only copies show a nickname.
        Assert.Equal("", mine.GetComponent<PlayerLabel>().text.text);
    }

    [Fact]
    public void CameraFollowsMouseAndScrollPicksPerson()
    {
        var player = Play.Load(saved: () => PlayerPrefs.SetFloat("MouseXSensitivity", 100f));
        var cameraLogic = player.GetComponent<TTCameraLogic>();
        Host.SetAxis("Mouse X", 1);
        Host.SetAxis("Mouse Y", -5);
        Play.Frames(10);
        // At speed 100, 20° over 10 frames means 2° of yaw per frame for a Mouse X of 1.
        Assert.Equal(20f, cameraLogic.cameraYaw.eulerAngles.y, 1);
        Assert.Equal(75f, cameraLogic.cameraPitch.localRotation.eulerAngles.x, 1);
        // The camera keeps the third-person target's z.
        Assert.Equal(cameraLogic.TPStarget.position.z, cameraLogic.cameraTransform.position.z, 1);

        Host.SetAxis("Mouse ScrollWheel", 1);
        Play.Frames(1);
        // Scrolling in moves model 0 onto layer 11, and scrolling out puts it back on layer 0.
        Assert.Equal(11, cameraLogic.modelTransforms[0].gameObject.layer);
        Host.SetAxis("Mouse ScrollWheel", -1);
        Play.Frames(1);
        Assert.Equal(0, cameraLogic.modelTransforms[0].gameObject.layer);
    }

    [Fact]
    public void PortalMovesPlayerToDestinationTurned()
    {
        var player = Play.Load();
        var yaw = player.GetComponent<TTPlayerLogic>().cameraYaw;
        player.transform.position = new Vector3(30.5f, 0, -10);
        // Two frames let the portal trigger and the move take effect.
        Play.Frames(2);
        Assert.Equal(80f, player.transform.position.x, 2);
        Assert.Equal(79.75f, player.transform.position.z, 2);
        // The portal also turns the camera yaw to 90°.
        Assert.Equal(90f, yaw.eulerAngles.y, 1);
    }

    [Fact]
    public void RemovedPlayerIsForgotten()
    {
        var player = Play.Load();
        Object.Destroy(player.transform.GetChild(0).gameObject);
        // Cast to object so the check tests for a real null, not Unity's overloaded equality that
        // also matches destroyed objects.
        Assert.Null((object)PlayerRemoteSetup.localPlayerInstance);
        Assert.Null((object)PlayerRemoteSetup.localPlayerPhotonView);
    }
}
