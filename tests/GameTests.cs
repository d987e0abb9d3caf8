using System;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from cleared PlayerPrefs at the splash scene that the example builds, and
/// drives it with the example's host events.
/// </summary>
public class GameTests
{
    private readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Console.SetOut(log);
        Scenes.register();
        Engine.load("Splash");
    }

    [Fact]
    public void launchLoadsTheGameAfterTheSplashAndWelcomesThePlayerAfterFiveSeconds()
    {
        Program.command("wait 1.9");
        Assert.Null(Object.FindObjectOfType<GameManager>());

        Program.command("wait 0.2");
        Assert.NotNull(Object.FindObjectOfType<GameManager>());
        Assert.Contains("Ads: banner shown", log.ToString());
        Assert.Equal(0.3f, Array.Find(Object.FindObjectsOfType<AudioSource>(), source => source.loop).volume);

        Program.command("wait 4.8");
        Assert.DoesNotContain("achievement", log.ToString());
        Program.command("wait 0.4");
        Assert.Contains("achievement " + GPGSIDs.achievement_welcome + " progress 100", log.ToString());
    }
}
