/*
 * Exercises the game end to end with xUnit facts that share the engine's static lists of objects
 * and coroutines, so the constructor resets every static it relies on before each fact. Input goes
 * through Program.command strings such as taps, presses, drags, releases, landings, falls and
 * waits. Results are read back from Text components of objects found by name, from the engine's
 * object queries, from PlayerPrefs and from console output captured in a StringWriter. Because
 * Debug.Log writes to the console, log assertions check substrings of that captured output.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from cleared PlayerPrefs and a fresh app at the game scene that the example
/// builds, and drives it with the example's host events.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Product id used as the key in UnityPurchasing.purchaseStates, whose state decides what the
    /// receipt check sees; it is also placed inside the forged receipt.
    /// </summary>
    private const string RemoveAdsId = "com.randomblockstack.removeads";
    /// <summary>
    /// Only ever grows during a fact, so logOf can slice it by its earlier length.
    /// </summary>
    private readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        // DeleteAll also writes the file, so values saved by an earlier fact cannot come back when
        // PlayerPrefs is next read.
        PlayerPrefs.DeleteAll();
        UnityPurchasing.purchaseStates.Clear();
        Time.timeScale = 1.0f;
        Application.quitRequested = false;
        // Debug.Log writes to Console, so engine and game logging lands in this writer from here
        // on.
        Console.SetOut(log);
        Scenes.register();
        launch();
    }

    /// <summary>
    /// A new launch of the app at the game scene: the store connection is made again.
    /// </summary>
    private static void launch()
    {
        // Each static non-public Purchaser field of an interface type is nulled, because statics
        // survive Engine.load, which clears only objects and coroutines.
        foreach (FieldInfo field in typeof(Purchaser).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
        {
            if (field.FieldType.IsInterface)
            {
                field.SetValue(null, null);
            }
        }

        // Engine.load builds the scene and runs only Awake; Start and Update wait for frames.
        Engine.load("Game");
        run("wait 0.1");
    }

    private static void run(params string[] commands)
    {
        Array.ForEach(commands, Program.command);
    }

    /// <summary>
    /// What the commands write to the log.
    /// </summary>
    private string logOf(params string[] commands)
    {
        // The length before the commands marks where their output begins; for example, with 120
        // characters logged, the result is everything from index 120 onward.
        int start = log.ToString().Length;
        run(commands);
        return log.ToString().Substring(start);
    }

    private static bool shown(string name)
    {
        return null != GameObject.Find(name);
    }

    private static string text(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    private static Block[] kinematicBlocks()
    {
        // Blocks with IsKinematic set: the held block and, as the facts expect, the part of the
        // stack that is kept frozen.
        return Array.FindAll(Object.FindObjectsOfType<Block>(), block => block.IsKinematic);
    }

    private static void placeBlocks(int count)
    {
        for (int i = 0; i < count; ++i)
        {
            // The landing height grows by 2 per block, so three calls land at 0, 2 and 4.
            run("press 360", "release", "land " + 2 * i);
        }
    }

    private static Transform CameraTransform
    {
        get { return Camera.main.transform; }
    }

    [Fact]
    public void launchLoadsTheGameAfterTheSplashAndWelcomesThePlayerAfterFiveSeconds()
    {
        Engine.load("Splash");
        // The game scene must not exist after 1.9 s but must exist by 2.1 s; the later 4.8 s and
        // 0.4 s waits put the welcome achievement between about 6.7 s and 7.3 s, roughly five
        // seconds after the game arrives.
        Program.command("wait 1.9");
        Assert.Null(Object.FindObjectOfType<GameManager>());

        Assert.Contains("Ads: banner shown", logOf("wait 0.2"));
        Assert.NotNull(Object.FindObjectOfType<GameManager>());
        Assert.Equal(0.3f, Array.Find(Object.FindObjectsOfType<AudioSource>(), source => source.loop).volume);

        Assert.DoesNotContain("achievement", logOf("wait 4.8"));
        Assert.Contains("achievement " + GPGSIDs.achievement_welcome + " progress 100", logOf("wait 0.4"));
    }

    [Fact]
    public void startExplainsOnAFirstRunOnlyAndHoldsTheFirstBlockOnAColouredFloor()
    {
        MeshRenderer floor = GameObject.Find("Floor").GetComponent<MeshRenderer>();
        Material pastel = floor.sharedMaterial;
        float cameraY = CameraTransform.position.y;
        run("tap start");

        Assert.True(shown("explanation"));
        Assert.Equal("3", text("swaps"));
        Assert.Equal("0", text("score"));
        // A new material replaces the shared one, and the old one staying white shows that the
        // colour was not written into it.
        Assert.NotSame(pastel, floor.sharedMaterial);
        Assert.Contains(floor.sharedMaterial.color, BlockColor.pastelBlockColor);
        Assert.Equal(new Color(1.0f, 1.0f, 1.0f), pastel.color);
        Assert.Equal(new Vector3(0.0f, 4.0f, 0.0f), Assert.Single(kinematicBlocks()).Position);
        Assert.True(cameraY < CameraTransform.position.y);

        // With Remove Ads set, the relaunch gives 9 swaps instead of 3, and the explanation shown
        // on the first run does not come back.
        PlayerPrefs.SetInt("Remove Ads", 1);
        launch();
        run("tap start");
        Assert.False(shown("explanation"));
        Assert.Equal("9", text("swaps"));
    }

    [Fact]
    public void placedBlocksScoreTheirCombosAndTheNextBlockIsHeldAboveTheContact()
    {
        run("tap start", "press 360", "drag 500");
        Block first = Assert.Single(kinematicBlocks());
        // A drag from 360 to 500 px is 140 px; at orthographicSize 6 on the 1280 px high screen
        // one pixel spans 12 / 1280 = 0.009375 units, and 140 of them give 1.3125.
        Assert.Equal(1.3125f, first.Position.x, 3);
        run("release");
        Assert.False(first.IsKinematic);

        run("land 1");
        Assert.Equal("1", text("score"));
        Assert.Equal("+1", text("increment"));
        // A landing at height 1 puts the next block at y 5, four above it, just as the first was
        // held at 4 over the floor.
        Assert.Equal(5.0f, Assert.Single(kinematicBlocks()).Position.y);

        // After the 1.1 s pause the second block adds only 1; the three quick landings that follow
        // add 6 in all, and only the fifth block, at 4 combo, logs the achievement.
        string achievements = logOf("wait 1.1", "press 360", "release", "land 2");
        Assert.Equal("2", text("score"));
        achievements += logOf("press 360", "release", "land 4", "press 360", "release", "land 6", "press 360", "release", "land 8");
        Assert.Equal("8", text("score"));
        Assert.Equal("3 Combo", text("combo"));
        Assert.DoesNotContain("achievement", achievements);
        Assert.Contains("achievement " + GPGSIDs.achievement_4_combo + " progress 100", logOf("press 360", "release", "land 10"));
        Assert.Equal("10", text("score"));
    }

    [Fact]
    public void changeSwapsTheHeldBlockUntilNoSwapsOrRefillsAreLeft()
    {
        run("tap start");
        Block before = Assert.Single(kinematicBlocks());
        Color color = before.Color;
        run("tap change");
        Block after = Assert.Single(Object.FindObjectsOfType<Block>());
        Assert.Equal(before.Position, after.Position);
        Assert.Equal(color, after.Color);
        Assert.Equal("2", text("swaps"));

        // A change tapped while the block is pressed leaves the swap count as it was.
        run("press 360", "tap change", "release", "land 0");
        Assert.Equal("2", text("swaps"));

        run("tap change", "tap change", "tap change");
        Assert.Equal("0", text("swaps"));
        Assert.True(shown("blockReset"));
        run("tap refill");
        Assert.False(shown("blockReset"));
        Assert.Equal("3", text("swaps"));

        // After the first refill, four changes and a second refill, two more changes leave
        // "change" shown and the next hides it, so the refills run out.
        run("tap change", "tap change", "tap change", "tap change", "tap refill", "tap change", "tap change");
        Assert.True(shown("change"));
        run("tap change");
        Assert.False(shown("change"));
    }

    [Fact]
    public void fallEndsTheRoundOnceAndKeepsTheBestScoreUntilItIsBeaten()
    {
        run("tap start");
        placeBlocks(7);
        Assert.Equal(3, kinematicBlocks().Length);
        // Seven blocks give 15 points; the fall must end the round, log the leaderboard and
        // achievement steps, zoom out to 12 and stop the background particles.
        string gameOver = logOf("fall", "wait 2");
        Assert.Empty(kinematicBlocks());
        Assert.True(shown("newRecord"));
        Assert.Equal("15", text("resultScore"));
        Assert.Equal("15", text("bestScore"));
        Assert.Contains("Ads: banner shown", gameOver);
        Assert.Contains("leaderboard " + GPGSIDs.leaderboard_ranking + " score 15", gameOver);
        Assert.Contains("achievement " + GPGSIDs.achievement_1000_combo + " +6 steps", gameOver);
        Assert.Contains("achievement " + GPGSIDs.achievement_8000_score + " +15 steps", gameOver);
        Assert.Equal(12.0f, Camera.main.orthographicSize, 1);
        Assert.False(GameObject.Find("backgroundParticle").GetComponent<ParticleSystem>().isPlaying);
        // A second fall in the same result screen must log nothing, so the round ends only once.
        Assert.Empty(logOf("fall"));

        // The next round scores only 1, below the stored best of 15, so no new record is shown and
        // the saved best stays 15.
        run("land 14", "tap retry", "tap start", "press 360", "release", "land 0", "fall");
        Assert.False(shown("newRecord"));
        Assert.Equal("1", text("resultScore"));
        Assert.Equal("15", text("bestScore"));
        Assert.Equal(15, PlayerPrefs.GetInt("Best Score"));

        // The interstitial must not appear within 1.9 s of this fall, but must by 2.1 s.
        Assert.DoesNotContain("interstitial", logOf("tap retry", "tap start", "fall", "wait 1.9"));
        Assert.Contains("Ads: interstitial shown", logOf("wait 0.2"));
    }

    [Fact]
    public void retryDeactivatesEveryBlockAndRestoresTheStart()
    {
        run("tap start");
        placeBlocks(2);
        run("fall", "land 4", "wait 1", "tap retry");
        Assert.Empty(Object.FindObjectsOfType<Block>());
        Assert.Equal(new Vector3(0.0f, 1.0f, -10.0f), CameraTransform.position);
        Assert.Equal(6.0f, Camera.main.orthographicSize);
        Assert.True(GameObject.Find("backgroundParticle").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(shown("start"));
        Assert.False(shown("result"));
    }

    [Fact]
    public void pauseStopsTheComboTimerAndTheCameraUntilResume()
    {
        run("tap start");
        placeBlocks(1);
        run("press 360", "release", "tap pause");
        float cameraY = CameraTransform.position.y;
        run("wait 2");
        Assert.True(shown("pausePanel"));
        Assert.Equal(cameraY, CameraTransform.position.y);
        run("tap resume", "land 2");
        Assert.Equal("1 Combo", text("combo"));
        Assert.True(cameraY < CameraTransform.position.y);

        run("press 360", "release", "wait 1", "land 4");
        Assert.Equal("+1", text("increment"));
        Assert.Equal("4", text("score"));

        run("fall", "tap pause");
        float size = Camera.main.orthographicSize;
        run("wait 1");
        Assert.Equal(size, Camera.main.orthographicSize);
    }

    [Fact]
    public void backPlaysThePromptAndASecondBackQuits()
    {
        run("back");
        Assert.True(GameObject.Find("Press Back").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Press Back Fade In Out"));
        Assert.False(Application.quitRequested);
        run("back");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void soundMutesBothSourcesUntilItIsTappedAgain()
    {
        run("tap sound");
        launch();
        Assert.All(Object.FindObjectsOfType<AudioSource>(), source => Assert.True(source.mute));
        run("tap sound");
        Assert.All(Object.FindObjectsOfType<AudioSource>(), source => Assert.False(source.mute));
    }

    [Fact]
    public void removeAdsTakesEffectOnlyFromAValidatedReceipt()
    {
        // With no purchase state set for the product, the tap is refused and the button stays.
        Assert.Contains("not paid", logOf("tap removeads"));
        Assert.True(shown("removeads"));

        UnityPurchasing.purchaseStates[RemoveAdsId] = GooglePurchaseState.Purchased;
        Assert.Contains("Ads: banner hidden", logOf("tap removeads"));
        Assert.False(shown("removeads"));
        Assert.Equal(1, PlayerPrefs.GetInt("Remove Ads"));

        // A refund seen at the next launch clears the saved Remove Ads flag and shows the button
        // again.
        UnityPurchasing.purchaseStates[RemoveAdsId] = GooglePurchaseState.Refunded;
        launch();
        Assert.True(shown("removeads"));
        Assert.Equal(0, PlayerPrefs.GetInt("Remove Ads"));

        // A receipt marked Purchased but naming another app must be rejected.
        string forged = "GooglePlay;another.app;" + RemoveAdsId + ";Purchased";
        Object.FindObjectOfType<Purchaser>().ProcessPurchase(new PurchaseEventArgs(new Product("removeads", RemoveAdsId, forged)));
        Assert.True(shown("removeads"));
        Assert.Equal(0, PlayerPrefs.GetInt("Remove Ads"));
    }

    [Fact]
    public void blockManagerTrimsAndFreezesTheStackOnlyDuringARound()
    {
        run("tap start");
        placeBlocks(11);
        Assert.Equal(11, Object.FindObjectsOfType<Block>().Length);
        // Of 11 placed blocks, 6 are kinematic; after the fall none are, while all 11 stay in the
        // scene.
        Assert.Equal(6, kinematicBlocks().Length);

        run("fall", "land 30");
        Assert.Equal(11, Object.FindObjectsOfType<Block>().Length);
        Assert.Empty(kinematicBlocks());
    }

    [Fact]
    public void scoreManagerTakesTheFirstInclusiveRangeAndIgnoresPlacementsOutsideARound()
    {
        // The totals fit ranges read as (1 to 2: 10) and (2 to 3: 20): combos 1 and 2 add 10 each,
        // with 2 taking the first range, combo 3 adds 20 and combo 4 adds nothing, giving 1, 11,
        // 21, 41 and 41.
        Scenes.set(Object.FindObjectOfType<ScoreManager>(), "comboInfos", Scenes.comboInfos(1, 2, 10, 2, 3, 20));
        run("tap start");
        placeBlocks(3);
        Assert.Equal("21", text("score"));
        placeBlocks(2);
        Assert.Equal("41", text("score"));

        // Landing after the fall leaves the score unchanged, though the combo display still counts
        // it.
        run("fall", "land 10");
        Assert.Equal("41", text("score"));
        Assert.Equal("4 Combo", text("combo"));
    }

    [Fact]
    public void mainCameraRunsOnlyTheNewestMoveAndZoomUntilReset()
    {
        MainCamera mainCamera = Object.FindObjectOfType<MainCamera>();
        mainCamera.move(new Vector3(0.0f, 50.0f, -10.0f), 10.0f);
        mainCamera.zoom(50.0f, 10.0f);
        run("wait 0.2");
        // The second move and zoom, started 0.2 s into the first, replace them, so after 1 s the
        // camera rests at their targets.
        mainCamera.move(new Vector3(0.0f, 3.0f, -10.0f), 0.5f);
        mainCamera.zoom(8.0f, 0.5f);
        run("wait 1");
        Assert.Equal(new Vector3(0.0f, 3.0f, -10.0f), CameraTransform.position);
        Assert.Equal(8.0f, Camera.main.orthographicSize);

        mainCamera.move(new Vector3(0.0f, 50.0f, -10.0f), 1.0f);
        mainCamera.zoom(50.0f, 1.0f);
        run("wait 0.2");
        // Reset, 0.2 s into a move and zoom, must cancel both and return the camera to (0, 1, -10)
        // at size 6.
        mainCamera.reset();
        run("wait 1");
        Assert.Equal(new Vector3(0.0f, 1.0f, -10.0f), CameraTransform.position);
        Assert.Equal(6.0f, Camera.main.orthographicSize);
    }
}
