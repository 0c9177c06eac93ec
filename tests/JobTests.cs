// One short test a job of ../shared/JOBS.md, through the scenes that the start builds and its typed
// commands, then the rules that the jobs rest on. The engine stand-in's state is static, so the
// tests run one at a time, each from a fresh garage and cleared PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Reads scene state by object name through Program.Named; Coins reads the saved TotalCoins rather
/// than the Coins label, so tests can check the save and the label apart.
/// </summary>
static class Ui
{
    public static string TextOf(string name)
    {
        return Program.Named(name).GetComponent<Text>().text;
    }

    public static bool Shown(string name)
    {
        return Program.Named(name).activeSelf;
    }

    public static int Coins
    {
        get { return PlayerPrefs.GetInt("TotalCoins"); }
    }

    // What the commands log, as the Android bridge's calls come out there.
    public static string Log(string command)
    {
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try
        {
            Program.Run(command);
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }
}

public class GarageTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every fact starts here: saves wiped, time
    /// unpaused and a fresh garage launched.
    /// </summary>
    public GarageTests()
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        Program.Launch();
    }

    [Fact]
    public void OpeningTheGarageWritesDefaultsAndShowsTheFirstCar()
    {
        Assert.Equal(3, PlayerPrefs.GetInt("Car0"));
        Assert.Equal(1, PlayerPrefs.GetInt("Difficulty"));
        Assert.Equal(14f, PlayerPrefs.GetFloat("MaxSteer"));
        Assert.Equal(3, PlayerPrefs.GetInt("Music"));
        Assert.Equal(2f, PlayerPrefs.GetFloat("TimeScale"));
        Assert.Equal(100, Ui.Coins);
        Assert.Equal("100", Ui.TextOf("Coins"));
        Assert.Equal("100 金币", Ui.TextOf("HealthPrice"));
        Assert.Equal("150 金币", Ui.TextOf("SpeedPrice"));
        Assert.Equal("120 金币", Ui.TextOf("BoostPrice"));
        Assert.Equal("0金币", Ui.TextOf("CarPrice"));
        Assert.False(Ui.Shown("LockIcon"));
        var car = GameObject.FindGameObjectWithTag("Player");
        Assert.Equal("Car0(Clone)", car.name);
        Assert.Equal(new Vector3(0, 0, 5), car.transform.position);
        Assert.Null(GameObject.Find("LevelMusic(Clone)"));
        // The camera's aspect is checked against 2340/1080, about 2.167 to the three places given,
        // not against the 1280×720 screen, so it does not follow the resolution.
        Assert.Equal((1280, 720), (Screen.width, Screen.height));
        Assert.Equal(2340f / 1080, Camera.main.aspect, 3);
    }

    [Fact]
    public void ReopeningTheGarageKeepsTheBalanceNativeAspectAndSavedCar()
    {
        PlayerPrefs.SetInt("TotalCoins", 40);
        PlayerPrefs.SetInt("CarID", 1);
        PlayerPrefs.SetInt("HealthUpgrade1", 2);
        // Since the launch already wrote the defaults, this reload keeps the coins, car and
        // upgrade saved above instead of resetting them.
        Program.Run("LoadLevel Garage");
        Assert.Equal(40, Ui.Coins);
        Assert.Equal("Car1(Clone)", GameObject.FindGameObjectWithTag("Player").name);
        Assert.True(Ui.Shown("LockIcon"));
        Assert.Equal(2, Program.Named("HealthSlider").GetComponent<Slider>().value);
        // With the level-0 price of 100 and the level-1 price of 200 checked elsewhere, Health
        // doubles per level: level 2 costs 400.
        Assert.Equal("400 金币", Ui.TextOf("HealthPrice"));
        Assert.Equal(2340f / 1080, Camera.main.aspect, 3);
        // A "FirstRun" other than 3 writes the defaults again, adding to the balance.
        PlayerPrefs.SetInt("FirstRun", 0);
        Program.Run("LoadLevel Garage");
        Assert.Equal(140, Ui.Coins);
    }

    [Fact]
    public void BrowsingCarsStopsAtBothEndsAndSavesTheChoice()
    {
        Program.Run("NextCar");
        Assert.Equal(1, PlayerPrefs.GetInt("CarID"));
        Assert.Equal("Car1(Clone)", GameObject.FindGameObjectWithTag("Player").name);
        // FindObjectsOfType with true also counts inactive objects, so a single RacerController
        // shows the old car was replaced rather than hidden or kept.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<RacerController>(true));
        Assert.True(Ui.Shown("LockIcon"));
        Assert.Equal("500 金币", Ui.TextOf("CarPrice"));
        Program.Run("NextCar");
        // From car 1 these reach 2 and then stay there, so 2 is the last index; the three steps
        // back below stop at 0 the same way.
        Program.Run("NextCar");
        Assert.Equal(2, PlayerPrefs.GetInt("CarID"));
        Program.Run("PrevCar");
        Program.Run("PrevCar");
        Program.Run("PrevCar");
        Assert.Equal(0, PlayerPrefs.GetInt("CarID"));
        Assert.Equal("Car0(Clone)", GameObject.FindGameObjectWithTag("Player").name);
        Assert.False(Ui.Shown("LockIcon"));
    }

    [Fact]
    public void BuyingACarNeedsCoinsUpToItsPrice()
    {
        Program.Run("NextCar");
        Program.Run("BuyCar");
        Assert.True(Ui.Shown("ShopOffer"));
        Assert.Equal(0, PlayerPrefs.GetInt("Car1"));
        // Exactly the price is enough: 500 coins buy the 500-coin car and leave 0; an owned car
        // reads 3 under its CarN key, like Car0 from the defaults.
        PlayerPrefs.SetInt("TotalCoins", 500);
        Program.Run("BuyCar");
        Assert.Equal(3, PlayerPrefs.GetInt("Car1"));
        Assert.Equal(0, Ui.Coins);
        Assert.Equal("0", Ui.TextOf("Coins"));
        Assert.False(Ui.Shown("LockIcon"));
    }

    [Fact]
    public void OnlyAnOwnedCarMovesOnToLevelSelect()
    {
        Program.Run("NextCar");
        Program.Run("SelectCar");
        Assert.False(Ui.Shown("LevelSelect"));
        Program.Run("PrevCar");
        Program.Run("SelectCar");
        Assert.True(Ui.Shown("LevelSelect"));
        Assert.False(Ui.Shown("MainPanel"));
    }

    [Fact]
    public void UpgradesChargeTheCurrentLevelsPrice()
    {
        var parts = new[] { "Health", "Speed", "Boost" };
        // 370 buys exactly one level of each part at the level-0 prices, leaving the 0 checked
        // next; the next prices are double: 200, 300 and 240.
        PlayerPrefs.SetInt("TotalCoins", 100 + 150 + 120);
        foreach (var part in parts)
        {
            Program.Run("Upgrade" + part);
        }
        Assert.Equal("0", Ui.TextOf("Coins"));
        foreach (var part in parts)
        {
            Assert.Equal(1, PlayerPrefs.GetInt(part + "Upgrade0"));
            Assert.Equal(1, Program.Named(part + "Slider").GetComponent<Slider>().value);
        }
        Assert.Equal("200 金币", Ui.TextOf("HealthPrice"));
        Assert.Equal("300 金币", Ui.TextOf("SpeedPrice"));
        Assert.Equal("240 金币", Ui.TextOf("BoostPrice"));
        Assert.True(Program.Named("Menu").GetComponent<AudioSource>().isPlaying);
        foreach (var part in parts)
        {
            // Hiding the offer before each try lets each part's failed purchase be seen on its
            // own; with 0 coins none of them raises its level.
            Program.Run("SetFalse ShopOffer");
            Program.Run("Upgrade" + part);
            Assert.True(Ui.Shown("ShopOffer"));
            Assert.Equal(1, PlayerPrefs.GetInt(part + "Upgrade0"));
        }
    }

    [Fact]
    public void UpgradesEndAtTheLastLevelAndNeedAnOwnedCar()
    {
        PlayerPrefs.SetInt("TotalCoins", 1000);
        PlayerPrefs.SetInt("SpeedUpgrade0", 1);
        // The reload makes the garage read the changed save; the level-1 Speed price of 300 takes
        // 1000 to 700 and reaches level 2, the last, shown as Completed.
        Program.Run("LoadLevel Garage");
        Program.Run("UpgradeSpeed");
        Assert.Equal("Completed", Ui.TextOf("SpeedPrice"));
        Assert.Equal(700, Ui.Coins);
        Program.Run("UpgradeSpeed");
        Assert.Equal(700, Ui.Coins);
        Assert.Equal(2, PlayerPrefs.GetInt("SpeedUpgrade0"));
        Program.Run("NextCar");
        // Car 1 is not owned, so the upgrade is refused without charging and without the shop
        // offer, though 700 coins would cover it.
        Program.Run("UpgradeBoost");
        Assert.Equal(0, PlayerPrefs.GetInt("BoostUpgrade1"));
        Assert.Equal(700, Ui.Coins);
        Assert.False(Ui.Shown("ShopOffer"));
    }

    [Fact]
    public void PanelsSwitchOnTheirButtons()
    {
        Program.Run("SetTrue Settings");
        Assert.True(Ui.Shown("Settings"));
        Program.Run("gotoLevelSelect");
        Assert.Equal((true, false, false), (Ui.Shown("LevelSelect"), Ui.Shown("MainPanel"), Ui.Shown("Settings")));
        Program.Run("SetTrue Settings");
        Program.Run("gotoMainMenu");
        Assert.Equal((false, true, false), (Ui.Shown("LevelSelect"), Ui.Shown("MainPanel"), Ui.Shown("Settings")));
        Program.Run("SetTrue Gift");
        Program.Run("ToggleObject Gift");
        Assert.False(Ui.Shown("Gift"));
        Program.Run("ToggleObject Gift");
        Assert.True(Ui.Shown("Gift"));
        Program.Run("SetFalse Gift");
        Assert.False(Ui.Shown("Gift"));
    }

    [Fact]
    public void LoadLevelStartsTheRace()
    {
        Program.Run("LoadLevel Race");
        Assert.Equal("Race", SceneManager.GetActiveScene().name);
        Assert.Null(GameObject.Find("Menu"));
        Assert.NotNull(GameObject.Find("PauseMenu"));
    }

    [Fact]
    public void WatchingAVideoAsksAndTheRewardPays()
    {
        Assert.Contains("Will_ToAndroid.ShowVideoAD", Ui.Log("WatchVideo"));
        Assert.Equal(100, Ui.Coins);
        Program.Run("Reward");
        Assert.Equal(600, Ui.Coins);
        Assert.Equal("600", Ui.TextOf("Coins"));
    }

    [Fact]
    public void AndroidCallsReachTheBridge()
    {
        Assert.Contains("Will_ToAndroid.ExitGame", Ui.Log("Exit"));
        Assert.Contains("Will_ToAndroid.ShowAd", Ui.Log("ShowAD"));
        Assert.Contains("Will_ToAndroid.MoreGame", Ui.Log("MoreGame"));
        // PrevCar also asks for a banner ad, even from car 0, where the index does not move.
        Assert.Contains("Will_ToAndroid.ShowAd", Ui.Log("PrevCar"));
    }

    [Fact]
    public void DebugKeysAddCoinsAndWipeSaves()
    {
        Program.Run("press E");
        Assert.Equal(10100, Ui.Coins);
        Program.Run("press H");
        Assert.Equal(0, Ui.Coins);
        Assert.Equal(0, PlayerPrefs.GetInt("FirstRun"));
    }
}

public class RaceTests
{
    public RaceTests()
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        Program.Launch();
        // Set after the launch has written the defaults of 14 and 2, so the race starts from these
        // values instead.
        PlayerPrefs.SetFloat("MaxSteer", 9.5f);
        PlayerPrefs.SetFloat("TimeScale", 1.5f);
        Program.Run("LoadLevel Race");
    }

    static float MaxSteer
    {
        get { return GameObject.FindGameObjectWithTag("Player").GetComponent<RacerController>().maxSteer; }
    }

    [Fact]
    public void RaceStartPutsTheSavedSteeringOnSliderCarAndLabel()
    {
        Assert.Equal(9.5f, Program.Named("SteerSlider").GetComponent<Slider>().value);
        Assert.Equal(9.5f, MaxSteer);
        // The label drops the fraction: 9.5 shows as 9, and 7.5 as 7 in the next test.
        Assert.Equal("9", Ui.TextOf("SteerText"));
    }

    [Fact]
    public void SteeringSensitivityGoesToTheCarTheSaveAndTheLabel()
    {
        Program.Run("value 7.5");
        Program.Run("SetSteerSens");
        Assert.Equal(7.5f, MaxSteer);
        Assert.Equal(7.5f, PlayerPrefs.GetFloat("MaxSteer"));
        Assert.Equal("7", Ui.TextOf("SteerText"));
    }

    [Fact]
    public void PauseStopsTimeUnlessTheRaceIsFinished()
    {
        Program.Run("isFinished true");
        Program.Run("Pause");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Ui.Shown("PausePanel"));
        Program.Run("isFinished false");
        Program.Run("press Escape");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Ui.Shown("PausePanel"));
    }

    [Fact]
    public void ResumeRetryAndExitRestoreTheSavedTimeScale()
    {
        var car = GameObject.FindGameObjectWithTag("Player");
        Program.Run("Pause");
        Program.Run("Resume");
        Assert.Equal(1.5f, Time.timeScale);
        Assert.False(Ui.Shown("PausePanel"));
        Program.Run("Pause");
        Program.Run("Retry");
        Assert.Equal(1.5f, Time.timeScale);
        Assert.Equal("Race", SceneManager.GetActiveScene().name);
        Assert.NotSame(car, GameObject.FindGameObjectWithTag("Player"));
        // Fetched before Exit because the scene change drops it from the object list; the kept
        // reference still shows the text set on the way out.
        var loading = Program.Named("LoadingText").GetComponent<Text>();
        Program.Run("Pause");
        Program.Run("Exit");
        Assert.Equal(1.5f, Time.timeScale);
        Assert.Equal("稍等...", loading.text);
        Assert.Equal("Garage", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ResumeRetryAndExitUseTwoWhenTheSavedTimeScaleIsZero()
    {
        // A saved 0, like a missing value, makes the buttons fall back to 2, the TimeScale default
        // the garage writes.
        PlayerPrefs.SetFloat("TimeScale", 0);
        foreach (var button in new[] { "Resume", "Retry", "Exit" })
        {
            Program.Run("Pause");
            Program.Run(button);
            Assert.Equal(2, Time.timeScale);
        }
    }

    [Fact]
    public void ChaseCameraFollowsZUntilFinishedThenMovesOn()
    {
        var camera = Camera.main.transform;
        var car = GameObject.FindGameObjectWithTag("Player").transform;
        Assert.Equal(new Vector3(0, 5, 26), camera.position);
        car.position = new Vector3(3, 0, 100);
        Program.Frames();
        // The camera keeps x 0 and y 5 and follows only z, 14 behind the car: 100 − 14 = 86.
        Assert.Equal(new Vector3(0, 5, 86), camera.position);
        Program.Run("isFinished true");
        car.position = new Vector3(3, 0, 200);
        Program.Frames();
        // Six frames of 1/60 s at 14 units a second.
        Assert.Equal(86 + 1.4f, camera.position.z, 3);
    }

    [Fact]
    public void ExplosionPushesEachBodyInItsRadiusOnce()
    {
        Assert.True(Program.Named("Crate").GetComponent<Rigidbody>().velocity.x > 0);
        // Two colliders, one push: force 4 × 2 at half the radius of 20.
        Assert.Equal(4, Program.Named("Barrel").GetComponent<Rigidbody>().velocity.magnitude, 3);
        Assert.Equal(new Vector3(), Program.Named("FarCrate").GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void ParticleMultiplierScalesAndRestartsItsSystemsAndThoseBelow()
    {
        foreach (var name in new[] { "Explosion", "Sparks" })
        {
            var system = Program.Named(name).GetComponent<ParticleSystem>();
            Assert.Equal((2f, 10f, 7.5f), (system.startSize, system.startSpeed, system.startLifetime));
            Assert.True(system.isPlaying);
        }
    }

    [Fact]
    public void FireLightWandersAroundOneUnitUpUntilExtinguished()
    {
        var flame = Program.Named("FireLight");
        // Vector3 is a struct, so before is a copy and the frames' move shows up as a difference.
        var before = flame.transform.localPosition;
        Program.Frames();
        Assert.NotEqual(before, flame.transform.localPosition);
        Assert.InRange(flame.transform.localPosition.y, 0.5f, 1.5f);
        Assert.InRange(flame.GetComponent<Light>().intensity, 0, 2);
        Program.Run("Extinguish");
        var stopped = flame.transform.localPosition;
        Program.Frames();
        Assert.Equal(stopped, flame.transform.localPosition);
        Assert.False(flame.GetComponent<Light>().enabled);
    }

    [Fact]
    public void SmokePlaysOneOfItsExtinguishSoundsAtRandom()
    {
        var heard = new HashSet<string>();
        for (int i = 0; i < 20; i++)
        {
            var audio = Program.Named("Smoke").GetComponent<AudioSource>();
            Assert.True(audio.isPlaying);
            heard.Add(audio.clip.name);
            // Retry reloads the race, so the next pass looks up a fresh Smoke with a new random
            // pick.
            Program.Run("Retry");
        }
        // With an even pick, 20 runs miss one of the two clips with odds of 2 × 0.5^20, about 1 in
        // 524,288.
        Assert.Equal(new HashSet<string> { "Hiss", "Sizzle" }, heard);
    }
}
