/*
 * Checks the world objects around the player: the party speaker that can be picked up and returns
 * to its spawner, the jukebox and ambient sound with their fades, the minimap camera, the admin
 * panel's commands, the quit button and the angle helpers. Most tests place the player near an
 * object, press E and step frames. Send fills an admin input field and calls the panel's handler
 * by name through SendMessage.
 */
using Photon.Pun;
using Photon.Realtime;
using SofaWorldCore;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class WorldTests
{
    [Fact]
    public void SpeakerIsTakenCarriedAndDropped()
    {
        var player = Play.Load();
        var speaker = GameObject.Find("PartySpeaker");
        // The speaker starts owned by another player, so pressing E must first take ownership.
        speaker.GetComponent<PhotonView>().TransferOwnership(new Player("Henk"));
        player.transform.position = new Vector3(30, 0, 4);
        // One frame at the new position runs before E, so the player is seen as within reach.
        Play.Frames(1);
        Play.Press(KeyCode.E);
        Assert.True(speaker.GetComponent<PhotonView>().IsMine);
        // Parenting happens one frame after ownership changes.
        Play.Frames(1);
        Assert.Same(player.transform, speaker.transform.parent);

        player.transform.position = new Vector3(30, 0, 0);
        Play.Frames(1);
        // The speaker is carried one unit ahead along z, so a player at z 0 puts it at z 1.
        Assert.Equal(1f, speaker.transform.position.z, 2);
        Play.Press(KeyCode.E);
        Assert.Null(speaker.transform.parent);
    }

    [Fact]
    public void SpeakerReturnsBelowTheDeathPlaneAboveTheRoofAndAfterTheTimeout()
    {
        Play.Load();
        var speaker = GameObject.Find("PartySpeaker").transform;
        var spawn = GameObject.Find("Photon_PartySpeaker_Spawner").transform.position;
        foreach (var y in new[] { -11f, 1001f })
        {
            speaker.position = new Vector3(0, y, 0);
            Play.Frames(1);
            Assert.Equal(spawn, speaker.position);
        }
        speaker.position = new Vector3(0, 5, 0);
        // 1799 s is not long enough to send it back; 2 more seconds, 1801 in all, is.
        Play.Frames(1, 1799f);
        Assert.Equal(5f, speaker.position.y);
        Play.Frames(1, 2f);
        Assert.Equal(spawn, speaker.position);
    }

    [Fact]
    public void JukeboxPlaysARandomTrackAndFadesOutBeforeItsEnd()
    {
        var player = Play.Load();
        var jukebox = GameObject.Find("Jukebox").GetComponent<AudioSource>();
        player.transform.position = new Vector3(35, 0, 12);
        Play.Frames(1);
        Play.Press(KeyCode.E);
        // Play starts near silent and fades up to full volume within 60 frames.
        Assert.True(jukebox.isPlaying && jukebox.volume < 0.1f);
        Play.Frames(60);
        Assert.True(jukebox.volume >= 1f);

        float end = jukebox.clip.length;
        // UntilStopped steps 0.1 s frames; the track stops at most 1.2 s before the clip's end,
        // with the volume already faded to near 0.
        Assert.InRange(Play.UntilStopped(jukebox), end - 1.2f, end);
        Assert.True(jukebox.volume < 0.01f);
    }

    [Fact]
    public void AmbientClipsFadeInAndOutWithPausesBetween()
    {
        Play.Load();
        var source = GameObject.Find("AmbientSound").GetComponent<AudioSource>();
        // The first ambient clip starts only after this 900 s wait plus one more frame.
        Play.Frames(1, 900f);
        Play.Frames(1);
        Assert.True(source.isPlaying && source.volume < 0.1f);

        float end = source.clip.length;
        // Ambient clips stop up to 3.2 s before their end, after fading out.
        Assert.InRange(Play.UntilStopped(source), end - 3.2f, end);
        Assert.True(source.volume < 0.01f);
        // After a clip stops, 899 s is still inside the pause, and two more seconds start the next
        // clip.
        Play.Frames(1, 899f);
        Assert.False(source.isPlaying);
        Play.Frames(2, 1f);
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void MiniMapOpensOverThePlayerPansAndZooms()
    {
        Play.Load();
        var map = GameObject.Find("MiniMap").GetComponent<MiniMapCameraController>();
        var camera = GameObject.Find("MiniMapCamera").GetComponent<Camera>();
        // The map opens centred at local x 20, over the player.
        Assert.Equal(20f, camera.transform.localPosition.x, 2);
        Assert.Equal(0f, camera.transform.localPosition.y, 2);

        map.OnDragStart(new PointerEventData { position = new Vector2(100, 100) });
        map.OnMouseDrag(new PointerEventData { position = new Vector2(150, 100) });
        // A 50 px drag moves the camera 12.5 units along x at this zoom.
        Assert.Equal(32.5f, camera.transform.localPosition.x, 2);

        map.OnScroll(new PointerEventData { position = new Vector2(100, 100), scrollDelta = new Vector2(0, 10) });
        Assert.True(camera.orthographicSize < 50f);
        // Zoom is clamped between 5 and 150, and zooming fully out also recentres x to 0.
        map.ZoomStep(-10000);
        Assert.Equal(150f, camera.orthographicSize);
        Assert.Equal(0f, camera.transform.localPosition.x, 2);
        map.ZoomStep(10000);
        // The icon materials pick up the new size only on the next frame.
        Play.Frames(1);
        Assert.Equal(5f, camera.orthographicSize);
        // iconMaterials is private, so reflection is used to read it.
        var icons = (Material[])typeof(MiniMapCameraController).GetField("iconMaterials", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(map);
        Assert.Equal(5f, icons[0].GetFloat("_OrthographicSize"));
    }

    static void Send(string field, string text, string button)
    {
        GameObject.Find(field).GetComponent<Text>().text = text;
        // SendMessage calls the named method on AdminPanel's components.
        GameObject.Find("AdminPanel").SendMessage(button);
    }

    [Fact]
    public void AdminPanelAnnouncesReloadsAndDisconnects()
    {
        Play.Load("Admin");
        Send("AnnouncementInput", "Bier is op", "RPC_Send_Announcement");
        Assert.Equal("Bier is op", Announcement.announcement);

        AccountServer.SetRole("Admin", "Henk");
        // The role changed on the server reaches currentUser only once an update is sent for that
        // name.
        Send("UpdateAccountDataInput", "Admin", "RPC_Send_UpdateAccountData");
        Assert.Equal(AccountData.Role.Henk, PlayerData.currentUser.accountData.role);

        Send("DisconnectInput", "Henk", "RPC_Send_Disconnect");
        // Disconnecting another name leaves the local Admin connected, and sending its own name
        // disconnects it.
        Assert.True(PhotonNetwork.IsConnected);
        Send("DisconnectInput", "Admin", "RPC_Send_Disconnect");
        Assert.False(PhotonNetwork.IsConnected);
    }

    [Fact]
    public void AdminPanelSendsNothingEmptyAndDisconnectsAllOnlyOnYolo()
    {
        Play.Load("Admin");
        Announcement.announcement = "vorige";
        Send("AnnouncementInput", "", "RPC_Send_Announcement");
        // An empty announcement is not sent, so the earlier text stays.
        Assert.Equal("vorige", Announcement.announcement);
        Send("DisconnectInput", "", "RPC_Send_Disconnect");
        Send("DisconnectAllInput", "yolo", "RPC_Send_DisconnectAll");
        // Disconnect-all needs exactly "YOLO"; the lowercase form does nothing.
        Assert.True(PhotonNetwork.IsConnected);
        Send("DisconnectAllInput", "YOLO", "RPC_Send_DisconnectAll");
        Assert.False(PhotonNetwork.IsConnected);
    }

    [Fact]
    public void QuitButtonQuits()
    {
        Play.Load();
        bool quit = false;
        System.Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        GameObject.Find("QuitButton").SendMessage("QuitApplication");
        // The handler is removed before the assertion so it does not outlive the test.
        Application.quitting -= onQuit;
        Assert.True(quit);
    }

    [Fact]
    public void AngleAndRotationHelpers()
    {
        Assert.Equal(10f, MathUtil.ModAngle(370f));
        // ModAngle maps into 0–360: 370 − 360 = 10 and −190 + 360 = 170.
        Assert.Equal(170f, MathUtil.ModAngle(-190f));
        Assert.Equal(75f, MathUtil.Clamp(80f, new Vector2(-45f, 75f)));
        // ClampAngle reads 350 as −10, which is inside the range, where plain Clamp would give 75.
        Assert.Equal(-10f, MathUtil.ClampAngle(350f, new Vector2(-45f, 75f)), 3);

        Host.Frame(0.02f);
        var target = Quaternion.AngleAxis(30f, Vector3.up);
        // The negated quaternion is the same rotation. A result with a dot above 0.99 against
        // target shows SmoothDamp takes the short way instead of flipping through.
        var flipped = new Quaternion(-target.x, -target.y, -target.z, -target.w);
        var velocity = Quaternion.identity;
        var result = QuaternionUtil.SmoothDamp(Quaternion.identity, flipped, ref velocity, 0.01f);
        Assert.True(Quaternion.Dot(result, target) > 0.99f);
    }
}
