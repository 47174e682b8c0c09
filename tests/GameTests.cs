/*
 * Tests drive the whole game scene through text commands and check the singletons, saved player
 * preferences and live scene objects that result. Each test clears saved preferences in the
 * constructor and builds the scene with Load, optionally changing the roots before hosting. It
 * then feeds command strings to Play and makes its assertions. Play captures console output, so
 * tests can check reported sounds, store links and leaderboard lines. Some tests call Load twice
 * to check that state saved in PlayerPrefs survives a fresh scene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts a fresh game on a fresh device, in the example's scene, and plays it through
/// the example's commands.
/// </summary>
public class GameTests
{
    /// <summary>
    /// These properties read Instance on every access, so after a second Load they refer to the
    /// current instance, not one captured earlier.
    /// </summary>
    GUIManager gui => GUIManager.Instance;
    ShopManager shop => ShopManager.Instance;
    MeteorSpawner spawner => MeteorSpawner.Instance;

    public GameTests()
    {
        // xUnit creates a new instance for each test, so saved bests, coins, unlocks and the
        // chosen skin never carry over between tests; tests needing saved state set it after this
        // and before Load.
        PlayerPrefs.DeleteAll();
    }

    // The car is put between the spawn directions, so no meteor hits it unless a test says so.
    static void Load(Action<GameObject[]> inspector = null)
    {
        var roots = Example.Scene();
        // The radius 5.4 is also used by the meteor-hit test to move the car onto a meteor's
        // direction, so both tests assume the car rides that far from the centre.
        roots[0].GetComponent<GameManager>().SpawnPoint.position = Vector3.up * 5.4f;
        // The inspector sees the roots before hosting, so tests can change serialized fields such
        // as scoreToOpen or FreePrecent before the components run; roots are picked by index, so
        // reordering the scene breaks those tests.
        inspector?.Invoke(roots);
        Host.Load(roots);
    }

    static string Play(params string[] commands)
    {
        var output = new StringWriter();
        var console = Console.Out;
        // The finally restores the previous writer even when an assertion in the loop throws.
        Console.SetOut(output);
        try
        {
            // A command whose result equals Example.Commands fails the test at that command, and
            // the remaining commands are not run.
            foreach (var c in commands) Assert.NotEqual(Example.Commands, Example.Command(c));
        }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    /// <summary>
    /// FindObjectsOfType returns only active objects, so a deactivated meteor drops out of Live and
    /// has to be checked through a reference kept earlier.
    /// </summary>
    static T[] Live<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>();
    /// <summary>
    /// An active element whose x scale is 0.99 or less counts as hidden, which is why tests wait
    /// after a command before checking what shows.
    /// </summary>
    static bool Shows(Transform t) => t.gameObject.activeInHierarchy && t.localScale.x > 0.99f;

    [Fact]
    public void StartMovesTheCameraIntoPlayAndRunsTheScore()
    {
        Load();
        // The 3.4 second wait lets the camera reach the origin before its position is checked to
        // three decimals.
        Play("start", "wait 3.4");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, Camera.main.transform.localPosition.magnitude, 3);
        Assert.DoesNotContain(gui.MainMenuElements, Shows);
        int score = ScoreManager.CurrentScore;
        Play("wait 5");
        // About two points a second: five seconds should add 10, give or take one for frame
        // timing.
        Assert.InRange(ScoreManager.CurrentScore - score, 9, 11);
    }

    [Fact]
    public void MeteorsFallFromFreePointsAndLeaveCratersThatFreeThem()
    {
        Load();
        Play("start");
        var meteor = Live<Meteor>().Single();
        var spawn = meteor.Spawn;
        // Meteors start 20 units from the centre, while craters sit at 5, half the starting
        // Planet.Size of 10.
        Assert.Equal(20, meteor.transform.position.magnitude, 2);
        Assert.Contains(spawn, spawner.busySpawns);
        Assert.DoesNotContain(spawn, spawner.freeSpawns);
        // Each loop is capped at 600 frames, so a meteor that never lands or a crater that never
        // leaves fails the next assertion instead of hanging.
        for (int i = 0; i < 600 && Live<Crater>().Length == 0; i++) Host.Frame(Host.FrameTime);
        var crater = Live<Crater>().Single();
        Assert.False(meteor.gameObject.activeSelf);
        Assert.Equal(spawn, crater.spawn);
        // On the surface where the meteor's ray hit it when it was spawned.
        Assert.Equal(5, crater.transform.position.magnitude, 2);
        for (int i = 0; i < 600 && crater.gameObject.activeSelf; i++) Host.Frame(Host.FrameTime);
        Assert.Contains(spawn, spawner.freeSpawns);
    }

    [Fact]
    public void CoinsAppearOnThePlanetsSurface()
    {
        Load();
        Play("start", "wait 0.1");
        var coin = Live<Transform>().Single(t => t.gameObject.name == "Coin(Clone)");
        Assert.Equal(Planet.Size / 2, coin.position.magnitude, 3);
        Assert.Empty(Live<EmptySpawner>());
        // Of the scene's 12 spawn points, 11 free after 0.1 seconds means the single meteor holds
        // exactly one and no empty spawner holds another.
        Assert.Equal(11, spawner.freeSpawns.Count);
    }

    [Fact]
    public void ThePlanetShrinksInARunAndIsWholeAtTheNextStart()
    {
        Load();
        Play("start", "wait 6");
        // After six seconds of play the size should have fallen from 10 to between 8 and 9.5.
        Assert.InRange(Planet.Size, 8, 9.5f);
        Play("space", "wait 1", "home", "wait 3", "start");
        Assert.Equal(10, Planet.Size);
    }

    [Fact]
    public void SpaceEndsTheRunAndStopsTime()
    {
        Load();
        Play("start", "wait 4", "space", "wait 1");
        Assert.Equal(0, Time.timeScale);
        Assert.True(gui.DeathScreen.interactable);
        Assert.True(gui.DeathScreenElements.All(Shows));
        int score = ScoreManager.CurrentScore;
        Play("wait 2");
        Assert.Equal(score, ScoreManager.CurrentScore);
    }

    [Fact]
    public void AMeteorHittingTheCarEndsTheRun()
    {
        Load();
        Play("start");
        var car = Live<PlayerCollision>().Single().transform;
        // Moving the car to 5.4 along the meteor's direction puts it in that meteor's path.
        car.position = Live<Meteor>().Single().transform.position.normalized * 5.4f;
        Play("wait 5");
        Assert.Equal(0, Time.timeScale);
        Assert.True(gui.DeathScreen.interactable);
        Assert.True(car.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void RestartPlaysAgainFromZero()
    {
        Load();
        Play("start", "wait 4", "space", "wait 1", "restart");
        Assert.Equal(0, ScoreManager.CurrentScore);
        Play("wait 2");
        Assert.Equal(1, Time.timeScale);
        // Two seconds from zero at the same rate gives about 3 points.
        Assert.InRange(ScoreManager.CurrentScore, 2, 4);
        Assert.DoesNotContain(gui.DeathScreenElements, Shows);
    }

    [Fact]
    public void SecondChancePlaysOnOnceARun()
    {
        Load();
        Play("start", "wait 4", "space", "wait 1");
        int score = ScoreManager.CurrentScore;
        Play("chance", "wait 2");
        Assert.Equal(1, Time.timeScale);
        Assert.True(ScoreManager.CurrentScore > score);
        Play("space", "wait 1");
        // Once the second chance is used, element 0 hides and element 1 shows; a further chance
        // keeps time stopped, and a restart brings element 0 back.
        Assert.False(Shows(gui.DeathScreenElements[0]));
        Assert.True(Shows(gui.DeathScreenElements[1]));
        Play("chance");
        Assert.Equal(0, Time.timeScale);
        Play("restart", "wait 2", "space", "wait 1");
        Assert.True(Shows(gui.DeathScreenElements[0]));
    }

    [Fact]
    public void HomeShowsTheMenuWithTheBestKeptAndReported()
    {
        Load();
        Play("start", "wait 7", "space", "wait 1", "home", "wait 3");
        int best = ScoreManager.CurrentScore;
        // Comparing formatted strings lets differences below the display precision pass.
        Assert.Equal(new Vector3(1, 0, -10).ToString(), Camera.main.transform.localPosition.ToString());
        Assert.True(gui.MainMenuElements.All(Shows));
        Assert.Equal(best, ScoreManager.GetBestScore(0));
        Assert.Equal(best, PlayerPrefs.GetInt("best_score_0", 0));
        Assert.Contains(best.ToString(), gui.PlanetButtons[0].BestText.text);
        Assert.Contains("planet_0: " + best, Play("leaderboard"));
    }

    [Fact]
    public void ALowerRunAfterRestartKeepsTheBest()
    {
        Load();
        Play("start", "wait 7", "space", "wait 1");
        int best = ScoreManager.CurrentScore;
        Play("restart", "wait 2", "space", "wait 1", "home");
        Assert.Equal(best, ScoreManager.GetBestScore(0));
        Assert.Equal(best, PlayerPrefs.GetInt("best_score_0", 0));
    }

    [Fact]
    public void APlanetUnlocksWhenTheScoreReachesItsScoreToOpen()
    {
        // Root 8 holds the GUIManager; the test expects a score still below 4 after four seconds
        // and at least 4 after six.
        Load(roots => roots[8].GetComponent<GUIManager>().PlanetButtons[1].scoreToOpen = 4);
        Play("start", "wait 4");
        Assert.False(DifficultyManager.Instance.UnlockedPlanets[1]);
        Play("wait 2");
        Assert.True(DifficultyManager.Instance.UnlockedPlanets[1]);
        Assert.False(gui.PlanetButtons[1].blocker.activeSelf);
        Assert.True(gui.PlanetButtons[2].blocker.activeSelf);
        // A fresh Load has to read the unlock back from saved preferences.
        Load();
        Assert.True(gui.PlanetButtons[1].isUnlocked);
    }

    [Fact]
    public void ChoosingAPlanetPlaysItOnlyOnceUnlocked()
    {
        // Planet 0 is saved as locked, yet the test expects it unlocked after loading.
        PlayerPrefsX.SetBoolArray("unlocked_planets", new[] { false, true, false });
        Load();
        Assert.True(DifficultyManager.Instance.UnlockedPlanets[0]);
        // Choosing locked planet 2 keeps planet 0 and shows that button's info bubble instead.
        Play("planet 2", "wait 0.5");
        Assert.Equal(0, DifficultyManager.Instance.ChoosedPlanetNum);
        Assert.True(Shows(gui.PlanetButtons[2].InfoBubble));
        Assert.True(gui.BGButton.enabled);
        Play("planet 1", "wait 0.5");
        Assert.Equal(1, DifficultyManager.Instance.ChoosedPlanetNum);
        Assert.True(Shows(gui.PlanetButtons[1].BestBubble));
        Assert.False(Shows(gui.PlanetButtons[0].BestBubble));
        Assert.Equal(1f, DifficultyManager.Instance.CurAsteroidFrequency);
        Play("start", "wait 5", "space", "wait 1", "home");
        // The best is stored under the chosen planet's key only.
        Assert.Equal(ScoreManager.CurrentScore, PlayerPrefs.GetInt("best_score_1", 0));
        Assert.Equal(0, PlayerPrefs.GetInt("best_score_0", 0));
    }

    [Fact]
    public void TheShopPreviewStepsAndStopsAtTheEnds()
    {
        Load();
        // Each step waits 1.1 seconds for the preview change; left at the first skin stays on skin
        // 0.
        Play("garage", "wait 2", "left", "wait 1.1");
        Assert.True(shop.SkinPreviews[0].activeSelf);
        // Three steps right from skin 0 stop at skin 2, the last.
        Play("right", "wait 1.1", "right", "wait 1.1", "right", "wait 1.1");
        Assert.True(shop.SkinPreviews[2].activeSelf);
        Assert.Equal(1, shop.SkinPreviews.Count(p => p.activeSelf));
        Assert.Equal("Buy", shop.SelectButtonText.text);
        Assert.Equal("250", shop.PriceText.text);
        Play("left", "wait 1.1");
        Assert.True(shop.SkinPreviews[1].activeSelf);
    }

    [Fact]
    public void BuyingTakesCrystalsOnlyWhenThereAreEnough()
    {
        // 150 coins minus the cost of skin 1 leaves 50, too few for skin 2's 250, so the second
        // buy plays Nope and changes nothing.
        PlayerPrefs.SetInt("coins", 150);
        Load();
        Play("garage", "wait 2", "right", "wait 1.1", "select", "wait 1");
        Assert.Equal(50, shop.Crystals);
        Assert.Equal("50", gui.Crystals.text);
        Assert.True(shop.Skins[1].IsUnlocked);
        Assert.True(PlayerPrefsX.GetBoolArray("bought_skins", false, 3)[1]);
        Assert.Equal("Select", shop.SelectButtonText.text);
        string sound = Play("right", "wait 1.1", "select", "wait 1");
        Assert.Contains("PlayOneShot Nope", sound);
        Assert.Equal(50, PlayerPrefs.GetInt("coins", 0));
        Assert.False(shop.Skins[2].IsUnlocked);
    }

    [Fact]
    public void SelectChoosesTheSkinForTheNextRun()
    {
        // Skin 0 is saved as not bought, yet the test expects it unlocked.
        PlayerPrefsX.SetBoolArray("bought_skins", new[] { false, true, false });
        Load();
        Assert.True(shop.Skins[0].IsUnlocked);
        Play("garage", "wait 2", "right", "wait 1.1", "select", "wait 4");
        Assert.Equal(1, shop.ChoosedSkinNum);
        Assert.Equal(1, PlayerPrefs.GetInt("choosed_test", 0));
        // After the wait, the live car is the clone of the skin 1 prefab.
        Assert.Equal("Car1(Clone)", Live<PlayerCollision>().Single().gameObject.name);
        Load();
        Assert.Equal(1, shop.ChoosedSkinNum);
        Assert.True(shop.SkinPreviews[1].activeSelf);
    }

    [Fact]
    public void BackReturnsThePreviewToTheChosenSkin()
    {
        Load();
        Play("garage", "wait 2", "right", "wait 1.1", "back", "wait 1.1");
        Assert.True(shop.SkinPreviews[0].activeSelf);
        Assert.True(gui.MainMenuElements.All(Shows));
    }

    [Fact]
    public void RateOpensTheStorePage()
    {
        Load();
        Assert.Contains("OpenURL market://details?id=", Play("rate"));
    }

    [Fact]
    public void SignInReportsTheSavedBests()
    {
        // Bests saved before Load are reported without playing a run.
        PlayerPrefs.SetInt("best_score_0", 12);
        PlayerPrefs.SetInt("best_score_2", 30);
        Load();
        string boards = Play("leaderboard");
        Assert.Contains("planet_0: 12", boards);
        Assert.Contains("planet_2: 30", boards);
    }

    [Fact]
    public void MeteorsWaitWhileTooFewPointsAreFree()
    {
        // With FreePrecent raised to 1 on root 5's spawner, no meteor should appear for six
        // seconds.
        Load(roots => roots[5].GetComponent<MeteorSpawner>().FreePrecent = 1);
        Play("start", "wait 6");
        Assert.Empty(Live<Meteor>());
    }

    [Fact]
    public void EndingARunFreesThePointsOfMeteorsInFlight()
    {
        Load();
        Play("start", "wait 4", "space", "wait 1", "restart", "home");
        // Each live meteor, crater or empty spawner holds one point, and the rest of the 12 must
        // be free, so ending a run loses no point.
        int held = Live<Meteor>().Length + Live<Crater>().Length + Live<EmptySpawner>().Length;
        Assert.Equal(held, spawner.busySpawns.Count);
        Assert.Equal(12 - held, spawner.freeSpawns.Count);
    }
}
