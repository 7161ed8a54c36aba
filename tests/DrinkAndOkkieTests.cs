/*
 * Drives the drinking and okkie-collecting features through full scene loads, key presses and
 * frame steps, then checks component state, prefs and the shared Announcement text. Prefs written
 * in a saved callback exist before load, and Save marks finds from the last okkie backwards so the
 * first okkie stays unfound.
 */
using SofaWorldCore;
using UnityEngine;
using Xunit;

public class DrinkAndOkkieTests
{
    [Fact]
    public void SwigRaisesDrunkennessAndBloomThenSobers()
    {
        var player = Play.Load(saved: () => PlayerPrefs.SetFloat("SettingsBloom", 0.5f));
        var drunk = player.GetComponent<TTDrunk>();
        drunk.SpawnBeer(Example.Named("Beer"));
        Assert.Equal(1, drunk.beerBottleParent.childCount);

        Play.Press(KeyCode.R);
        // One swig adds 0.2 drunkenness.
        Assert.Equal(0.2f, TTDrunk.HowDrunk(), 2);
        Assert.True(player.GetComponent<AudioSource>().isPlaying);
        Assert.True(drunk.animator.GetLayerWeight(3) > 0);
        Play.Frames(1);
        // Compared with the current drunkenness a frame later, since intensity runs from 1 when
        // sober to 15 when fully drunk; at 0.2 that is 1 + 14 × 0.2 = 3.8.
        Assert.Equal(Mathf.Lerp(1f, 15f, drunk.drunkenness), GetBloom(drunk).intensity.value, 3);

        float drunkenness = drunk.drunkenness;
        Host.Frame(11f);
        float sobered = drunk.drunkenness;
        // Sobering runs at 1/60 per second, so 11 s takes off about 0.1833.
        Assert.Equal(drunkenness - 11f / 60f, sobered, 4);
        drunk.vomit.Play();
        Host.Frame(0.01f);
        // While vomit plays, an extra 1 per second comes off on top of the 1/60 rate, so 0.01 s
        // removes 0.01 + 0.00017.
        Assert.Equal(sobered - 0.01f - 0.01f / 60f, drunk.drunkenness, 4);
    }

    static UnityEngine.Rendering.PostProcessing.Bloom GetBloom(TTDrunk drunk)
    {
        drunk.post.profile.TryGetSettings(out UnityEngine.Rendering.PostProcessing.Bloom bloom);
        return bloom;
    }

    [Fact]
    public void NoBottleNoDrinkAndTheLastSwigThrowsIt()
    {
        var drunk = Play.Load().GetComponent<TTDrunk>();
        Play.Press(KeyCode.R);
        Assert.Equal(0f, TTDrunk.HowDrunk());

        drunk.SpawnBeer(Example.Named("Beer"));
        var bottle = drunk.beerBottleParent.GetChild(0).gameObject;
        // A bottle holds three swigs. The third swig throws it: the bottle is unparented, its
        // collider is on, it is rising, and BarManager.myBeerBottle holds it.
        for (int i = 0; i < 3; i++)
            Play.Press(KeyCode.R);
        Assert.Same(bottle, BarManager.myBeerBottle);
        Assert.Null(bottle.transform.parent);
        Assert.True(bottle.GetComponent<Collider>().enabled && bottle.GetComponent<Rigidbody>().velocity.y > 0);
        drunk.SpawnBeer(Example.Named("Beer"));
        Assert.Equal(1, drunk.beerBottleParent.childCount);
    }

    [Fact]
    public void LookingMarksAndECollectsAnOkkie()
    {
        Play.Load();
        var first = GameObject.Find("Okkie0");
        // Looking at the first okkie over these frames shows its interactable marker.
        Play.Frames(80);
        Assert.True(first.GetComponent<Okkie>().interactable.activeSelf);

        Play.Press(KeyCode.E);
        Assert.Equal(1, SecretOkkieSniper.OkkiesFound());
        Assert.Equal("You found Secret Okkie 1 of 42!", Announcement.announcement);
        Assert.False(first.activeSelf);
        Assert.True(first.transform.parent.GetChild(1).gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("okkie0"));
        Assert.True(GameObject.Find("SecretOkkies").GetComponent<AudioSource>().isPlaying);
    }

    [Theory]
    [InlineData(14, "Okkie 15 of 42, Vehicle unlocked! use with ALT !")]
    [InlineData(39, "Okkie 40 of 42, Nitro unlocked! use with SHIFT !")]
    [InlineData(41, "Secret Okkie challenge completed! you win 10.000 virtual glöps")]
    public void FindingAnOkkieAnnouncesItsCount(int saved, string expected)
    {
        // Saved finds are the okkies at the end of the row, so the camera still looks at the first.
        Play.Load(saved: () => Save(saved));
        // The press finds okkie 0 on top of the saved ones, so the announced count is saved + 1;
        // for example, 14 saved gives find 15.
        Play.Press(KeyCode.E);
        Assert.Equal(expected, Announcement.announcement);
    }

    [Theory]
    [InlineData(3, "Secret Okkie progress: 3 of 42!")]
    [InlineData(20, "Okkie 20 of 42, Vehicle unlocked! use with ALT !")]
    public void SavedFindsAreAnnouncedAfterTheFirstFrame(int saved, string expected)
    {
        // With no press, the load itself announces the saved total: 3 gives the progress line and
        // 20 the vehicle line.
        Play.Load(saved: () => Save(saved));
        Assert.Equal(saved, SecretOkkieSniper.OkkiesFound());
        Assert.Equal(expected, Announcement.announcement);
    }

    static void Save(int count)
    {
        // Keys use the "okkie0" form; a count of 3 writes okkie41, okkie40 and okkie39.
        for (int i = 0; i < count; i++)
            PlayerPrefs.SetInt("okkie" + (41 - i), 1);
    }
}
