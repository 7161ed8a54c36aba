/*
 * Exercises the golf cart: toggling between walking and driving, the rules that refuse or end
 * driving, and a checkpoint time trial that stores its best time in prefs. Toggle and Drive step
 * the scene through Host input and ResetCar teleports. Most tests first give the player the Henk
 * role, because a plain load cannot toggle at all.
 */
using EVP;
using Photon.Realtime;
using SofaWorldCore;
using UnityEngine;
using Xunit;

public class GolfCartTests
{
    static GameObject LoadAsHenk()
    {
        // The role is set before Play.Load so the account data read at load already carries it.
        AccountServer.SetRole("Henk", "Henk");
        return Play.Load("Henk");
    }

    static void Toggle()
    {
        // The button is down for one frame and then released, so the next Toggle is a fresh press.
        Host.HoldButton("ToggleVehicle", true);
        Play.Frames(1);
        Host.HoldButton("ToggleVehicle", false);
    }

    [Fact]
    public void ToggleMakesAWiredCartAndBack()
    {
        var player = LoadAsHenk();
        var gta = player.GetComponent<PlayerGTA>();
        // A second player at z 30 on the local view ID, made active, shows how the car state
        // appears on another client.
        var copy = GameScene.Player(new Player("Kopie"), GameScene.LocalViewID, new Vector3(0, 0, 30), null);
        copy.SetActive(true);
        Toggle();
        // The cart exists only one frame after the toggle.
        Play.Frames(1);

        var cart = PlayerGTA.LocalPlayerCarCollider().gameObject;
        Assert.Equal(PlayerGTA.PlayerMode.Car, gta.GetPlayerMode());
        Assert.Equal("WheelFL", cart.GetComponent<VehicleController>().wheels[0].wheelTransform.name);
        Assert.Equal("Windshield", cart.GetComponent<VehicleDamage>().meshes[3].name);
        Assert.Same(cart.transform, Camera.main.GetComponent<VehicleCameraController>().target);
        Assert.False(player.GetComponent<TTPlayerLogic>().enabled || player.GetComponent<TTCameraLogic>().enabled);
        Assert.True(gta.carModel.activeSelf && copy.GetComponent<PlayerGTA>().carModel.activeSelf);
        Assert.True(player.GetComponent<TTStayinAlive>().animator.GetBool("EnterCar"));

        gta.ResetCar(GameObject.Find("Checkpoint1").transform);
        // ResetCar moves the cart onto the checkpoint transform, which is at x 60 here.
        Assert.Equal(60f, cart.transform.position.x);

        // The wait lets the second toggle get past the one-second refusal shown in the next test.
        Play.Frames(50);
        Toggle();
        Assert.Equal(PlayerGTA.PlayerMode.Human, gta.GetPlayerMode());
        // Unity's bool conversion is false for a destroyed object, so this proves the cart was
        // destroyed.
        Assert.False(cart);
        Assert.True(player.GetComponent<TTPlayerLogic>().enabled && player.GetComponent<TTCameraLogic>().enabled);
    }

    [Fact]
    public void CartIsRefusedWhenLockedInAMenuOrWithinASecond()
    {
        var gta = Play.Load().GetComponent<PlayerGTA>();
        Toggle();
        Assert.Equal(PlayerGTA.PlayerMode.Human, gta.GetPlayerMode());

        gta = LoadAsHenk().GetComponent<PlayerGTA>();
        PlayerStateInfo.isInMenu = true;
        Toggle();
        Assert.Equal(PlayerGTA.PlayerMode.Human, gta.GetPlayerMode());
        Assert.True(Cursor.visible);

        PlayerStateInfo.isInMenu = false;
        Toggle();
        // The second toggle comes within a second and is refused, so the player stays in the car.
        Toggle();
        Assert.Equal(PlayerGTA.PlayerMode.Car, gta.GetPlayerMode());
        Assert.False(Cursor.visible);
    }

    [Fact]
    public void CartIsRefusedOnTheLawnAndThrownOutThere()
    {
        var player = LoadAsHenk();
        var gta = player.GetComponent<PlayerGTA>();
        player.transform.position = new Vector3(0, 0, 0);
        Toggle();
        Assert.Equal(PlayerGTA.PlayerMode.Human, gta.GetPlayerMode());
        Assert.Equal("Niet met uw auto op het gazon!", Announcement.announcement);

        player.transform.position = new Vector3(20, 0, 0);
        Play.Frames(50);
        Toggle();
        // Cleared so the next assertion proves the message is raised again when the cart is driven
        // onto the lawn.
        Announcement.announcement = "";
        player.transform.position = new Vector3(0, 0, 0);
        Play.Frames(1);
        Assert.Equal(PlayerGTA.PlayerMode.Human, gta.GetPlayerMode());
        Assert.Equal("Niet met uw auto op het gazon!", Announcement.announcement);
    }

    static void Drive(PlayerGTA gta, params int[] checkpoints)
    {
        foreach (var i in checkpoints)
        {
            gta.ResetCar(GameObject.Find("Checkpoint" + i).transform);
            // Fifty frames let the cart's arrival register before the next teleport.
            Play.Frames(50);
        }
    }

    [Fact]
    public void TimeTrialAnnouncesCheckpointsAndSavesTheTime()
    {
        var gta = LoadAsHenk().GetComponent<PlayerGTA>();
        Toggle();
        Drive(gta, 0);
        Assert.Equal("Checkpoint 0! 0", Announcement.announcement);
        Drive(gta, 1, 2);
        // Checkpoint 0 starts the clock and checkpoint 2 ends it; the two 50-frame waits between
        // them measure 2 s.
        Assert.Equal(2f, PlayerPrefs.GetFloat("Golfbaan"), 2);
        Assert.StartsWith("New personal best! Completed 'Golfbaan' in ", Announcement.announcement);
        var hud = GameObject.Find("Announcement").GetComponent<UnityEngine.UI.Text>();
        // The HUD is still showing the earlier message behind the announcement field's current
        // one, and it moves on after 60 frames.
        Assert.Equal("Time trial started!", hud.text);
        Play.Frames(60);
        Assert.Equal("Checkpoint 0! 0", hud.text);
    }

    [Fact]
    public void CheckpointsOutOfOrderAreIgnoredAndASlowerRunKeepsTheBest()
    {
        var gta = LoadAsHenk().GetComponent<PlayerGTA>();
        Toggle();
        // Checkpoint 1 is ignored before any start, 0 starts the run, and 2 is ignored because 1
        // has not yet been passed.
        Drive(gta, 1, 0, 2);
        Assert.Equal("Checkpoint 0! 0", Announcement.announcement);
        // The run 0, 2, 1, 2 finishes on its third 50-frame step in 3 s. Then 0 starts again, 2 is
        // ignored, 1 counts, 0 does not restart the clock, and 2 finishes after four steps; that
        // is slower than 3 s, so the best is kept.
        Drive(gta, 1, 2, 0, 2, 1, 0, 2);
        Assert.Equal(3f, PlayerPrefs.GetFloat("Golfbaan"), 2);
        Assert.StartsWith("Completed 'Golfbaan' in ", Announcement.announcement);
    }
}
