// The host's part: builds the game's two scenes as Unity would load them from their files, and
// sets private [SerializeField] fields as a scene file sets them.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Public and non-public instance fields alike, so set can reach the private [SerializeField]
    /// fields a scene file would fill.
    /// </summary>
    private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static void register()
    {
        // Maps each scene name to the method that builds its objects.
        Engine.scenes["Splash"] = buildSplash;
        Engine.scenes["Game"] = buildGame;
    }

    /// <summary>
    /// The splash holds only a SceneLoadHelper with targetScene "Game" and a loadDelay of 2.
    /// </summary>
    private static void buildSplash()
    {
        set(new GameObject("Scene Load Helper").AddComponent<SceneLoadHelper>(), "targetScene", "Game", "loadDelay", 2.0f);
    }

    private static void buildGame()
    {
        GameObject camera = new GameObject("Main Camera");
        // The camera sits at y 1 and 10 units back, with an orthographic half-height of 6.
        camera.transform.position = new Vector3(0.0f, 1.0f, -10.0f);
        camera.AddComponent<Camera>().orthographicSize = 6.0f;
        camera.AddComponent<MainCamera>();

        // GameManager, BlockManager and ScoreManager get the tuning a scene file would hold; a
        // name that matches no field makes GetField return null and the call throw.
        GameObject managers = new GameObject("Managers");
        set(managers.AddComponent<GameManager>(), "maxBlockChangeCount", 3, "maxBlockChangeInitCount", 2,
            "interstitialAdAppearedCount", 3, "gapBetweenBlocks", 4.0f, "cameraMoveUpAdditionalPos", -1.0f,
            "cameraMoveUpTime", 0.5f, "cameraZoomOutTo", 12.0f, "cameraZoomOutTime", 1.5f,
            "animatorBackgroundQuad", new GameObject("Background Quad").AddComponent<Animator>(),
            "animatorPressBack", new GameObject("Press Back").AddComponent<Animator>(),
            "initialBlockPosition", new Vector3(0.0f, 4.0f, 0.0f));
        set(managers.AddComponent<BlockManager>(), "maxStackedBlockCount", 10, "maxKinematicBlockCount", 5);
        set(managers.AddComponent<ScoreManager>(), "defaultScore", 1, "minComboTime", 1.0f,
            "comboInfos", comboInfos(1, 4, 2, 5, 9, 3, 10, int.MaxValue, 5));
        // Every AudioClip field of SoundManager gets a new clip named after the field.
        setAll(managers.AddComponent<SoundManager>(), name => new AudioClip { name = name });
        // Every ParticleSystem field gets its own GameObject named after the field, which is how
        // backgroundParticle is found by name below.
        setAll(managers.AddComponent<ParticleManager>(), name => new GameObject(name).AddComponent<ParticleSystem>());
        // Only the background particles play on awake.
        Array.ForEach(UnityEngine.Object.FindObjectsOfType<ParticleSystem>(), particle => particle.Stop());
        // After every particle system is stopped, only this one, found by the name setAll gave it,
        // is started again.
        GameObject.Find("backgroundParticle").GetComponent<ParticleSystem>().Play();

        MeshRenderer floor = new GameObject("Floor").AddComponent<MeshRenderer>();
        Material pastel = new Material { name = "Pastel" };
        // The floor and RandomBlockCreator's pastelBlockMaterial share this one Material instance.
        floor.sharedMaterial = pastel;
        set(managers.AddComponent<RandomBlockCreator>(), "blockPoolers", Array.ConvertAll(new[] { "Square", "Bar", "Corner" }, pooler),
            "floorBlockMeshRenderer", floor, "pastelBlockMaterial", pastel);
        managers.AddComponent<BlockController>();
        managers.AddComponent<GPGS>();
        managers.AddComponent<GoogleAds>();
        managers.AddComponent<Purchaser>();

        GameObject canvas = new GameObject("Canvas");
        // The change button and all four panels start inactive; UIManager methods such as
        // setBlockChangeCount and showBlockResetUI turn them on.
        Button change = button("change", canvas, false);
        GameObject explanation = child("explanation", canvas, false);
        GameObject blockReset = child("blockReset", canvas, false);
        GameObject pause = child("pausePanel", canvas, false);
        GameObject result = child("result", canvas, false);
        text("explanationText", explanation, "Drag to move the block, release to drop it.");
        text("blockResetText", blockReset, "Out of swaps.");
        text("pauseText", pause, "Paused");
        // This text's GameObject becomes newRecordMark, inside the result panel.
        Text newRecord = text("newRecord", result, "New record!");
        set(canvas.AddComponent<UIManager>(), "startButton", button("start", canvas, true), "changeButton", change,
            "refillButton", button("refill", blockReset, true), "closeButton", button("close", explanation, true),
            "pauseButton", button("pause", canvas, true), "resumeButton", button("resume", pause, true),
            "retryButton", button("retry", result, true), "removeAdsButton", button("removeads", canvas, true),
            "soundButton", button("sound", canvas, true), "explanationPanel", explanation, "blockResetPanel", blockReset,
            "pausePanel", pause, "resultPanel", result, "newRecordMark", newRecord.gameObject,
            "blockChangeCountText", text("swaps", change.gameObject, string.Empty),
            "blockCountIncrementText", text("increment", canvas, string.Empty), "comboText", text("combo", canvas, string.Empty),
            "scoreText", text("score", canvas, "0"), "resultScoreText", text("resultScore", result, string.Empty),
            "bestScoreText", text("bestScore", result, string.Empty));

        GameObject edge = new GameObject("Game Over Edge");
        // A bare edge collider with GameOverHelper; the host's "fall" command sends it
        // OnTriggerEnter2D.
        edge.AddComponent<EdgeCollider2D>();
        edge.AddComponent<GameOverHelper>();
    }

    private static GameObjectPooler pooler(string shape)
    {
        // The prefab is deactivated so it never acts as a live block; the pooler is set to make
        // pooledAmount = 3 copies of it.
        GameObject prefab = new GameObject(shape);
        prefab.AddComponent<Rigidbody2D>();
        prefab.AddComponent<MeshRenderer>();
        prefab.AddComponent<Block>();
        prefab.SetActive(false);
        return set(new GameObject(shape + " Pooler").AddComponent<GameObjectPooler>(), "pooledObject", prefab, "pooledAmount", 3);
    }

    private static GameObject child(string name, GameObject parent, bool active)
    {
        GameObject gameObject = new GameObject(name);
        // Parenting to the canvas or a panel means that deactivating the panel also hides its
        // children.
        gameObject.transform.SetParent(parent.transform);
        gameObject.SetActive(active);
        return gameObject;
    }

    private static Button button(string name, GameObject parent, bool active)
    {
        return child(name, parent, active).AddComponent<Button>();
    }

    private static Text text(string name, GameObject parent, string value)
    {
        // Texts are always created active; only their parent decides whether they show.
        Text text = child(name, parent, true).AddComponent<Text>();
        text.text = value;
        return text;
    }

    /// <summary>
    /// ScoreManager's private ComboInfo entries, from (min, max, score) triples.
    /// </summary>
    public static Array comboInfos(params int[] ranges)
    {
        // ComboInfo is a non-public nested type of ScoreManager, so it can only be reached and
        // created through reflection.
        Type type = typeof(ScoreManager).GetNestedType("ComboInfo", BindingFlags.NonPublic);
        // One entry per full triple, so ranges.Length / 3 drops any leftover; the game's 9 numbers
        // give 3 entries: (1, 4, 2), (5, 9, 3) and (10, int.MaxValue, 5).
        Array infos = Array.CreateInstance(type, ranges.Length / 3);
        for (int i = 0; i < infos.Length; ++i)
        {
            infos.SetValue(set(Activator.CreateInstance(type), "minComboRange", ranges[3 * i],
                "maxComboRange", ranges[3 * i + 1], "comboScore", ranges[3 * i + 2]), i);
        }

        return infos;
    }

    public static T set<T>(T target, params object[] namesAndValues)
    {
        // Arguments alternate name and value, so i steps by 2; an odd count fails on the missing
        // last value.
        for (int i = 0; i < namesAndValues.Length; i += 2)
        {
            // target.GetType() rather than typeof(T) finds the real class's fields even when T is
            // object, as for the instances comboInfos creates.
            target.GetType().GetField((string)namesAndValues[i], Fields).SetValue(target, namesAndValues[i + 1]);
        }

        return target;
    }

    /// <summary>
    /// Sets every field of the value's type, each to a new one named after the field.
    /// </summary>
    private static void setAll<T>(Component target, Func<string, T> make)
    {
        // Only fields whose type is exactly T are set; an array field or a field of another type
        // is left alone.
        foreach (FieldInfo field in target.GetType().GetFields(Fields))
        {
            if (typeof(T) == field.FieldType)
            {
                field.SetValue(target, make(field.Name));
            }
        }
    }
}
