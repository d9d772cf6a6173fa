// One test for each thing the game does, played through the example's scenes. The engine
// stand-in's state is static, so the tests run one at a time.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit makes a new instance for each test, so the constructor runs before every test and resets
/// the static engine, prefs and ad state that the previous test left behind.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Console output is sent here. Play clears it before running its commands, so Play's result
    /// holds only that call's text. Reading output.ToString() directly also includes anything
    /// printed after the last Play, such as calls made straight on components.
    /// </summary>
    readonly StringWriter output = new();

    /// <summary>A local HTTP server that answers every request, for the connectivity check.</summary>
    static readonly Lazy<string> server = new(() =>
    {
        // Listening on port 0 makes the OS pick a free port. That listener is stopped at once so
        // that HttpListener can take the port. Lazy starts the server on the first Online call,
        // and every later test shares it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        // HttpListener only accepts prefixes that end with a slash.
        var address = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add(address);
        listener.Start();
        // A pool thread answers each request by closing an untouched response, which carries
        // status 200. SendWebRequest then sees a success code and sets no error.
        Task.Run(() => { while (true) listener.GetContext().Response.Close(); });
        return address;
    });

    public GameTests()
    {
        Console.SetOut(output);
        // PlayerPrefs caches its dictionary after first use, so changing the path alone would keep
        // the last test's values. DeleteAll drops that cache. The fresh temp file keeps each
        // test's Saved text to what that test itself saved.
        PlayerPrefs.path = Path.GetTempFileName();
        PlayerPrefs.DeleteAll();
        AudioListener.volume = 1;
        Advertisement.isInitialized = false;
        // With no address, every web request fails at once and banners fail to load. Each test
        // therefore starts offline until it calls Online.
        UnityWebRequest.address = null;
    }

    /// <summary>
    /// Only requests sent after this call reach the server.
    /// AdsStartOnlyAfterTheConnectivityCheckSucceeds relies on this: the first check fails, and a
    /// later one succeeds.
    /// </summary>
    static void Online() => UnityWebRequest.address = server.Value;

    string Play(params string[] commands)
    {
        // Clearing the builder empties the writer in place, so the redirected Console keeps
        // writing into it.
        output.GetStringBuilder().Clear();
        foreach (var command in commands)
            Game.Run(command);
        return output.ToString();
    }

    /// <summary>
    /// First throws when no object has the name. Unlike GameObject.Find, it also returns inactive
    /// objects, which Shown needs in order to report them hidden.
    /// </summary>
    static GameObject Find(string name) => Engine.objects.First(o => o.name == name);

    /// <summary>
    /// This is the object's own flag only; a visible object under a hidden parent still counts as
    /// shown.
    /// </summary>
    static bool Shown(string name) => Find(name).activeSelf;

    /// <summary>
    /// This reads the file as the last PlayerPrefs.Save wrote it, so values set but not yet saved
    /// are absent.
    /// </summary>
    static string Saved() => File.ReadAllText(PlayerPrefs.path);

    void StartLevel()
    {
        Game.Start();
        // These are the same taps as AnOpenLevelLoadsItsScene. The extra second lets the pending
        // load finish, so Level 1 is the active scene afterwards.
        Play("tap Button 0", "wait 6", "tap Level 1", "wait 1");
    }

    [Fact]
    public void OpeningTheMenuSetsUpTheLevelSlots()
    {
        PlayerPrefs.SetInt("Level 2", 3);
        PlayerPrefs.SetInt("Mode2Prog", 1);
        Game.Start();
        // The seeded prefs, three stars on Level 2 and Mode2Prog at 1, are expected to give these
        // tags: "Untagged" marks a locked slot, and "watchads" marks one that needs an ad.
        Assert.Equal(new[] { "unlocked", "unlocked", "Untagged", "unlocked", "watchads", "unlocked" },
            new[] { "Level 1", "Level 2", "Level 3", "Level 13", "Level 14", "Level 25" }.Select(name => Find(name).tag));
        Assert.True(Shown("Level 2 stars 3") && !Shown("Level 2 lock") && Shown("Level 3 lock"));
        Assert.True(Shown("Ad logo 14") && !Shown("Level 14 lock") && !Shown("Ad logo 25"));
    }

    [Fact]
    public void ButtonsMoveTheCameraToTheirScreenAndTapsWaitForIt()
    {
        Game.Start();
        // After 0.3 s the fade overlay is expected to still be shown.
        Play("tap Button 2", "wait 0.3");
        Assert.True(Shown("Fade"));
        Play("tap Button 3", "wait 4");
        Assert.Equal(Find("Ref 2").transform.position, Find("Main Camera").transform.position);
        Play("tap Button 6", "wait 3");
        Assert.Equal(Find("Ref 4").transform.position, Find("Main Camera").transform.position);
    }

    [Fact]
    public void AnOpenLevelLoadsItsScene()
    {
        Game.Start();
        Play("tap Button 0", "wait 6", "tap Level 1");
        Assert.True(Shown("Loading"));
        Assert.Contains("Loaded scene Level 1", Play("wait 0.5"));
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void AWatchedAdUnlocksTheOfferedSlot()
    {
        // Going online before Game.Start lets Advertisement initialize, so the stubbed Show
        // reports Finished and the slot unlocks. The next test runs the same taps offline, where
        // Show reports Failed and nothing changes.
        Online();
        PlayerPrefs.SetInt("Mode2Prog", 1);
        Game.Start();
        Play("wait 0.1", "tap Button 1", "wait 4", "tap Level 14");
        Assert.True(Shown("Ads menu"));
        Play("tap Watch");
        Assert.False(Shown("Ads menu") || Shown("Ad logo 14"));
        // The unlocked slot is saved under its level name with the value 0.
        Assert.Contains("Level 14\t0", Saved());
        Assert.Contains("Loaded scene Level 14", Play("tap Level 14", "wait 0.5"));
    }

    [Fact]
    public void WithAdsNotStartedWatchingUnlocksNothing()
    {
        PlayerPrefs.SetInt("Mode2Prog", 1);
        Game.Start();
        Play("wait 0.1", "tap Button 1", "wait 4", "tap Level 14", "tap Watch");
        Assert.False(Shown("Ads menu"));
        Assert.Equal("watchads", Find("Level 14").tag);
        Assert.False(PlayerPrefs.HasKey("Level 14"));
    }

    [Fact]
    public void MenuSettingsSaveTheSteeringAtOnceAndToggleTheSound()
    {
        Game.Start();
        Play("tap Button 3", "wait 2", "tap Setting 2");
        Assert.True(Shown("Tick 2") && !Shown("Tick 0"));
        // The menu's setting is saved to the file at once.
        // InGameSettingsSaveTheSteeringOnlyWhenClosed expects the opposite for the in-game menu.
        Assert.Contains("SteerID\t2", Saved());
        Assert.Contains("volume: 0", Play("tap Setting 4"));
        Assert.True(Shown("Tick 4"));
        Assert.Contains("volume: 1", Play("tap Setting 4"));
    }

    [Fact]
    public void ExitSavesAndQuits()
    {
        PlayerPrefs.SetInt("SteerID", 1);
        Game.Start();
        Assert.Contains("Application quit", Play("tap Button 8"));
        Assert.True(Engine.quit);
        Assert.Contains("SteerID\t1", Saved());
    }

    [Fact]
    public void RateAndSocialButtonsOpenTheirPages()
    {
        Game.Start();
        var text = Play("tap Button 9", "tap Button 10", "tap Button 11");
        Assert.Contains("Opened URL market://details?id=com.example.drivinggame", text);
        Assert.Contains("Opened URL https://social.example/pages/studio-page", text);
        Assert.Contains("Opened URL https://microblog.example/studio-games", text);
    }

    [Fact]
    public void AdsStartOnlyAfterTheConnectivityCheckSucceeds()
    {
        Game.Start();
        Play("wait 0.1");
        Assert.False(Advertisement.isInitialized);
        Online();
        Assert.Contains("Unity Ads initialized", Play("tap Button 0", "wait 6", "tap Level 1", "wait 1"));
    }

    [Fact]
    public void TheMenuWithoutAdUnlocksOffersNoAd()
    {
        PlayerPrefs.SetInt("Mode2Prog", 1);
        Game.Start(menuForAds: true);
        Assert.True(Shown("Level 14 lock") && !Shown("Level 13 lock") && !Shown("Ad logo 14"));
        Play("tap Button 3", "wait 2", "tap Setting 1", "tap Button 7", "wait 2");
        Assert.True(Shown("Tick 1") && !Shown("Tick 0"));
        var text = Play("tap Button 9", "tap Button 1", "wait 4", "tap Level 14", "tap Level 13", "wait 0.5");
        Assert.Contains("Opened URL https://store.example/apps/details?id=com.example.cargame&hl=en", text);
        Assert.Contains("Loaded scene Level 13", text);
        Assert.DoesNotContain("Loaded scene Level 14", text);
    }

    [Fact]
    public void TheRunTimerShowsMinutesAndSecondsAndStandsStillInAMenu()
    {
        StartLevel();
        // Sixty-five seconds of play is expected to read as 01 : 05.
        Assert.Contains("Timer: 01 : 05", Play("wait 65"));
        Assert.DoesNotContain("Timer", Play("tap Pause button", "wait 5"));
    }

    [Fact]
    public void PausingStopsTheTimerAndTheCarAndIgnoresFurtherPauseTaps()
    {
        StartLevel();
        Play("tap Pause button");
        Assert.True(Shown("Pause menu"));
        // A paused second must print nothing at all: no timer text and no car position.
        Assert.Equal("", Play("wait 1"));
        // The pause tap made while the settings menu is open is expected to be ignored, so the
        // pause menu stays hidden.
        Play("tap Settings", "wait 0.5", "tap Pause button");
        Assert.False(Shown("Pause menu"));
    }

    [Fact]
    public void TheCloseButtonResumesTheTimerAndTheCarAfterItsAnimation()
    {
        StartLevel();
        Play("tap Pause button", "tap Close");
        // Close plays an animation first, so the menu is still shown until the 0.5 s wait has
        // passed.
        Assert.True(Shown("Pause menu"));
        Play("wait 0.5");
        Assert.False(Shown("Pause menu"));
        var text = Play("wait 1");
        Assert.Contains("Car at", text);
        Assert.Contains("Timer: ", text);
    }

    [Fact]
    public void SettingsOpenFromThePauseMenuAndGoBack()
    {
        StartLevel();
        Play("tap Pause button", "tap Settings", "wait 0.5");
        Assert.True(Shown("Settings menu") && !Shown("Pause menu"));
        Play("tap Back", "wait 0.5");
        Assert.True(Shown("Pause menu") && !Shown("Settings menu"));
    }

    [Fact]
    public void HomeLoadsTheMenuAndRestartReloadsTheLevel()
    {
        StartLevel();
        Assert.Contains("Loaded scene Level 1", Play("tap Pause button", "tap Restart", "wait 0.5"));
        Assert.Contains("Loaded scene Main Menu", Play("tap Pause button", "tap Home", "wait 0.5"));
    }

    [Fact]
    public void InGameSettingsSaveTheSteeringOnlyWhenClosed()
    {
        StartLevel();
        Play("tap Pause button", "tap Settings", "wait 0.5", "tap Steer 3");
        Assert.True(Shown("Tick 3") && !Shown("Tick 0"));
        // Even the in-memory value is still unset until Back closes the menu.
        Assert.Equal(0, PlayerPrefs.GetInt("SteerID", 0));
        Assert.Contains("volume: 0", Play("tap Sound"));
        Play("tap Back", "wait 0.5");
        Assert.Contains("SteerID\t3", Saved());
    }

    [Fact]
    public void TheFadeOverlayFadesOutAndFadeToBlackBringsItBack()
    {
        Game.Start();
        Play("tap Button 3", "wait 0.25");
        var fade = Find("Fade");
        Func<float> alpha = () => fade.GetComponent<Renderer>().material.color.a;
        // The alpha is read 0.25 s after the tap, partway through the fade.
        Assert.InRange(alpha(), 0.5f, 0.598f);
        Play("wait 2.5");
        Assert.False(fade.activeSelf);
        Play("tap Button 7", "wait 0.5");
        fade.GetComponent<Fadein>().FadeToBlack();
        Play("wait 4");
        Assert.True(fade.activeSelf && alpha() >= 1);
    }

    [Fact]
    public void AdsStartAndTheFirstLoadedBannerIsHidden()
    {
        Game.Start();
        // The first Start runs offline, so the banner's load fails on the next frame. The second
        // Start, after Online, loads it.
        Assert.Contains("HandleFailedToReceiveAd event received with message: Network error", Play("wait 0.1"));
        Online();
        Game.Start();
        var text = Play("wait 0.1");
        Assert.Contains("AdMediator: ad networks started", text);
        // The newline between the two lines means the banner is hidden right after the load event
        // is logged.
        Assert.Contains("HandleAdLoaded event received" + Environment.NewLine + "Banner hidden", text);
    }

    [Fact]
    public void ComingBackToTheAppShowsAnInterstitial()
    {
        Game.Start();
        Play("wait 0.1");
        Assert.DoesNotContain("interstitial", Play("pause"));
        Assert.Contains("AdMediator: interstitial shown", Play("resume"));
        var ads = Find("Ads").GetComponent<AdController>();
        ads.showVideoAd();
        ads.showRewardVideoAd();
        // Output is read directly because these two calls bypass Play.
        Assert.Contains("AdMediator: video shown" + Environment.NewLine + "AdMediator: reward video shown", output.ToString());
    }

    [Fact]
    public void TheBackKeyQuits()
    {
        Game.Start();
        Assert.Contains("Application quit", Play("key Escape"));
    }

    [Fact]
    public void AMenuWithAdsShowsTheBannerWhileOpen()
    {
        Online();
        StartLevel();
        var text = Play("tap Pause button");
        Assert.Contains("Banner shown", text);
        Assert.DoesNotContain("interstitial", text);
        text = Play("tap Close", "wait 0.5");
        Assert.Contains("Banner hidden", text);
        Assert.Contains("Banner loaded", text);
        var failed = new GameObject("Level Failed menu");
        // The object is hidden before Ads is added. Its later SetActive(true) therefore sends
        // OnEnable synchronously, and the interstitial shows without any frame running.
        failed.SetActive(false);
        failed.AddComponent<Ads>();
        // Play with no commands runs nothing and only clears the output, so the assert below sees
        // only what SetActive prints.
        Play();
        failed.SetActive(true);
        Assert.Contains("AdMediator: interstitial shown", output.ToString());
    }
}
