// The host's part: builds the scene as the engine would load it (fields set as the inspector
// would, blank placeholders for art), then runs frames and reads commands, each doing what a tap
// or a key does on the device.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Example
{
    const int PlanetLayer = 8;
    static ScoreManager Score;

    static T Add<T>(string name, Transform parent = null) where T : Component
    {
        var g = new GameObject(name);
        var c = g.GetComponent<T>() ?? g.AddComponent<T>();
        c.transform.parent = parent;
        return c;
    }

    static Transform[] Elements(Transform parent, params string[] names) => names.Select(n => Add<RectTransform>(n, parent)).ToArray<Transform>();

    /// <summary>
    /// The scene's root objects in load order: GameManager and DifficultyManager wake before
    /// ShopManager, and ScoreManager starts before GUIManager.
    /// </summary>
    public static GameObject[] Scene()
    {
        var planet = Add<Planet>("Planet");
        planet.transform.localScale = Vector3.one * 10;
        planet.gameObject.AddComponent<SphereCollider>();
        planet.gameObject.layer = PlanetLayer;

        // Prefabs: assets, not in the scene.
        var meteor = Add<Meteor>("Meteor");
        meteor.Mask = 1 << PlanetLayer;
        meteor.explosion = Add<Crater>("Crater").transform;
        meteor.gameObject.AddComponent<Rigidbody>();
        meteor.sphereCol = meteor.gameObject.AddComponent<SphereCollider>();
        meteor.sphereCol.radius = 0.3f;
        meteor.trail = meteor.gameObject.AddComponent<ParticleSystem>();
        meteor.MeteorProjector = Add<Projector>("Shadow", Add<Transform>("ShadowHolder", meteor.transform));

        var spawner = Add<MeteorSpawner>("MeteorSpawner");
        spawner.meteorPrefab = meteor.transform;
        spawner.emptySpawner = Add<EmptySpawner>("EmptySpawner").transform;
        spawner.coinPrefab = Add<Transform>("Coin");
        spawner.FreePrecent = 0.2f;
        spawner.MF = spawner.gameObject.AddComponent<MeshFilter>();
        // The spawn directions: the twelve corners of an icosahedron.
        spawner.MF.mesh = new Mesh
        {
            vertices = new[] { -1f, 1f }.SelectMany(a => new[] { -1.618f, 1.618f }.SelectMany(b =>
                new[] { new Vector3(0, a, b), new Vector3(a, b, 0), new Vector3(b, 0, a) })).Select(v => v.normalized).ToArray()
        };

        var game = Add<GameManager>("GameManager");
        var up = spawner.MF.mesh.vertices[1];
        game.SpawnPoint = Add<Transform>("SpawnPoint", game.transform);
        game.SpawnPoint.position = up * 5.4f;
        game.SpawnPoint.rotation = Quaternion.FromToRotation(Vector3.up, up);

        var difficulty = Add<DifficultyManager>("DifficultyManager");
        var audio = Add<AudioManager>("AudioManager");
        audio.gameObject.AddComponent<AudioSource>();
        audio.BuySkin = new AudioClip { name = "BuySkin" };
        audio.Nope = new AudioClip { name = "Nope" };

        Score = Add<ScoreManager>("ScoreManager");
        Score.AndroidLeaderboards = new[] { "planet_0", "planet_1", "planet_2" };

        var rig = Add<Transform>("CameraRig");
        rig.position = new Vector3(0, 0, -25);
        var cam = Add<Camera>("Main Camera", rig);
        cam.gameObject.tag = "MainCamera";
        cam.transform.localPosition = new Vector3(1, 0, -10);
        cam.transform.localRotation = Quaternion.Euler(0, 90, 0);

        var gui = Add<GUIManager>("Canvas");
        var ui = gui.transform;
        gui.CurrentScore = Add<Text>("CurrentScore", ui);
        gui.Crystals = Add<Text>("Crystals", ui);
        gui.DeathScreen = Add<CanvasGroup>("DeathScreen", ui);
        gui.BGButton = Add<Image>("BGButton", ui);
        gui.SkinPreview = Add<Transform>("SkinPreview");
        gui.PreviewCam = Add<Camera>("PreviewCamera", gui.SkinPreview);
        gui.PlanetButtons = new[] { 0, 50, 100 }.Select((score, i) => new GUIManager.PlanetInterface
        {
            btn = Add<Button>("Planet" + i, ui),
            blocker = Add<Transform>("Blocker" + i, ui).gameObject,
            InfoBubble = i > 0 ? Add<Transform>("InfoBubble" + i, ui) : null,
            BestBubble = Add<Transform>("BestBubble" + i, ui),
            BestText = Add<TMP_Text>("BestText" + i, ui),
            ScoreToOpenText = i > 0 ? Add<TMP_Text>("ScoreToOpenText" + i, ui) : null,
            scoreToOpen = score,
        }).ToArray();
        gui.ShareBest = Enumerable.Range(0, 3).Select(i => Add<TMP_Text>("ShareBest" + i, ui)).ToArray();
        gui.MainMenuElements = Elements(ui, "PlayButton", "GarageButton", "Planets");
        gui.ShopElements = Elements(ui, "SkinContainer", "SelectButton", "LeftButton", "RightButton");
        gui.DeathScreenElements = Elements(gui.DeathScreen.transform, "SecondChanceButton", "RestartButton", "HomeButton");
        // The death screen starts hidden and takes no taps.
        gui.DeathScreen.interactable = false;
        foreach (var t in gui.DeathScreenElements) t.localScale = Vector3.zero;

        var shop = Add<ShopManager>("ShopManager");
        shop.SkinContainer = (RectTransform)gui.ShopElements[0];
        shop.SelectBtn = (RectTransform)gui.ShopElements[1];
        shop.SwapBtns = gui.ShopElements.Skip(2).Select(t => t.gameObject.AddComponent<Button>()).ToArray();
        shop.PriceImage = Add<Transform>("PriceImage", shop.SelectBtn).gameObject;
        shop.PriceText = Add<TMP_Text>("PriceText", shop.SelectBtn);
        shop.SelectButtonText = Add<TMP_Text>("SelectButtonText", shop.SelectBtn);
        shop.Skins = new[] { 0, 100, 250 }.Select((cost, i) =>
        {
            var car = Add<PlayerCollision>("Car" + i);
            car.gameObject.AddComponent<SphereCollider>().radius = 0.3f;
            return new Skin { Cost = cost, Prefab = car.transform };
        }).ToArray();
        shop.SkinPreviews = Enumerable.Range(0, 3).Select(i => Add<Transform>("SkinPreview" + i, gui.SkinPreview).gameObject).ToArray();

        return new[] { game.gameObject, difficulty.gameObject, audio.gameObject, planet.gameObject, rig.gameObject,
            spawner.gameObject, Score.gameObject, shop.gameObject, gui.gameObject, gui.SkinPreview.gameObject };
    }

    static int Count(Func<GameObject, bool> which) => UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => which(t.gameObject));

    /// <summary>
    /// One line read from the game's objects.
    /// </summary>
    public static string Status()
    {
        var gui = GUIManager.Instance;
        var shop = ShopManager.Instance;
        int planet = DifficultyManager.Instance.ChoosedPlanetNum;
        bool Shows(Transform t) => t.gameObject.activeInHierarchy && t.localScale.x > 0.5f;
        return string.Format(CultureInfo.InvariantCulture,
            "time {0:0.00} | score {1} | best {2} | crystals {3} | planet {4} | meteors {5} | craters {6} | coins {7} | planet scale {8:0.00} | camera {9} | death menu {10} | second chance {11} | skin {12}/{13} | select {14}",
            Time.timeScale, ScoreManager.CurrentScore, ScoreManager.GetBestScore(planet), gui.Crystals.text, planet,
            Count(g => g.GetComponent<Meteor>() != null), Count(g => g.GetComponent<Crater>() != null), Count(g => g.name == "Coin(Clone)"),
            Planet.Size, Camera.main.transform.localPosition, Shows(gui.DeathScreenElements[1]) ? "shown" : "hidden",
            Shows(gui.DeathScreenElements[0]) ? "shown" : "hidden",
            Array.FindIndex(shop.SkinPreviews, p => p.activeSelf), shop.ChoosedSkinNum, shop.SelectButtonText.text);
    }

    public const string Commands = "commands: start, wait SECONDS, space, restart, chance, home, garage, back, left, right, select, planet N, locked N, rate, leaderboard";

    /// <summary>
    /// Does what the command's tap or key does through the game's own handlers, then tells the status.
    /// </summary>
    public static string Command(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float n = 0;
        if (words.Length > 1 && !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out n))
            return Commands;
        var gui = GUIManager.Instance;
        // The death screen's buttons take taps only while it is interactable.
        bool dead = gui.DeathScreen.interactable;
        switch (words.FirstOrDefault())
        {
            case "start": gui.StartButton(); break;
            case "wait": Host.Run(n); break;
            case "space": Host.Press(KeyCode.Space); Host.Frame(Host.FrameTime); Host.Release(KeyCode.Space); break;
            case "restart": if (dead) gui.RestartButton(); break;
            case "chance": if (dead && gui.DeathScreenElements[0].gameObject.activeSelf) gui.SecondChanceButton(); break;
            case "home": if (dead) gui.HomeButton(); break;
            case "garage": gui.GarageButton(false); break;
            case "back": gui.GarageButton(true); break;
            case "left": ShopManager.Instance.Swap(false); break;
            case "right": ShopManager.Instance.Swap(true); break;
            case "select": ShopManager.Instance.SelectButton(); break;
            case "planet" when n >= 0 && n < 3:
                // A locked planet's button is covered by its blocker.
                if (gui.PlanetButtons[(int)n].blocker.activeSelf)
                    return Command("locked " + n);
                DifficultyManager.Instance.ChoosedPlanetNum = (int)n;
                gui.ChoosePlanet((int)n);
                break;
            case "locked" when n >= 0 && n < 3: gui.ChoosePlanetBlocker((int)n); break;
            case "rate": gui.RateButton(); break;
            case "leaderboard": Score.OpenLeaderboard(); break;
            default: return Commands;
        }
        return Status();
    }

    static void Main()
    {
        Host.Load(Scene());
        Console.WriteLine(Status());
        for (string line; (line = Console.ReadLine()) != null;)
            Console.WriteLine(Command(line));
    }
}
