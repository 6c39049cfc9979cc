/*
 * Builds the Menu and Game scenes in code: Register maps each scene name to a builder, and the
 * host runs that builder when the scene loads. Each builder makes a GameController with two audio
 * sources and three named clips, a tagged main camera, border walls, cycles that share one wall
 * prefab, and the canvas its UI script uses. The walls, the prefab and each cycle's layer mask all
 * use one layer number. Later code finds these objects by name, so the names must match those
 * lookups.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scenes "Menu" and "Game" as their scene files would hold them: objects, names, tags,
/// components and inspector values.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// MainMenu's four player colours, in its order.
    /// </summary>
    public static readonly Color32[] colors =
    {
        new Color32(225, 20, 20, 255),
        new Color32(40, 110, 225, 255),
        new Color32(225, 195, 0, 255),
        new Color32(25, 205, 20, 255)
    };

    /// <summary>
    /// Walls and the wall prefab are put on this layer, and each cycle's mask is 1 &lt;&lt; 8 =
    /// 256, so the mask selects exactly this layer.
    /// </summary>
    const int lightwallLayer = 8;

    public static void Register()
    {
        // The names must match the strings given to Application.LoadLevel; registering a name
        // again replaces its builder.
        Host.AddScene("Menu", Menu);
        Host.AddScene("Game", Game);
    }

    static void Menu()
    {
        // The host sends Awake only after the whole builder has run, so the controller still
        // counts the cycles that are made after it.
        Controller();
        GameObject camera = MainCamera();
        camera.GetComponent<CameraScript>().menuCamera = true;
        camera.AddComponent<MenuCamera>();
        Arena(30, 20);
        GameObject wallPrefab = WallPrefab();
        // Both menu cycles are AI, so GameController.Awake counts no locally ridden cycle in the
        // menu.
        Cycle(1, new Vector3(-20, -10, 0), Player.Direction.Right, true, true, wallPrefab);
        Cycle(2, new Vector3(20, 10, 0), Player.Direction.Left, true, true, wallPrefab);
        // The Obstacle component goes on the wall object that Wall returns, which is tagged
        // Lightwall and on the wall layer.
        Wall("Obstacle", new Vector3(0, 0, 0), 3, 3).gameObject.AddComponent<Obstacle>();
        // Only spins and pulses here: no collider, so the menu cycles ride through it.
        new GameObject("PowerUp").AddComponent<PowerUp>();

        GameObject canvas = new GameObject("MenuCanvas");
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<Animator>();
        MainMenu menu = canvas.AddComponent<MainMenu>();
        menu.colorPalette = new Texture2D(572, 400);
        menu.startText = Label(canvas, "TextStart", "PLAY");
        GameObject buyPro = Child(canvas, "ButtonBuyPro");
        buyPro.AddComponent<Button>();
        menu.buyProText = Label(buyPro, "TextBuyPro", "BUY PRO");
        Label(canvas, "TextLogoPro", "PRO");
        Label(canvas, "TextStats", string.Empty);
        Label(canvas, "TextPickColor", "Pick a color");
        // Names the buttons 1ButtonColor to 4ButtonColor; for example 2ButtonColor gets colors[1],
        // (40, 110, 225).
        for (int i = 1; i <= 4; i++)
        {
            Child(canvas, i + "ButtonColor").AddComponent<Image>().color = colors[i - 1];
        }
        GameObject buyProInside = Child(canvas, "ButtonBuyProInside");
        buyProInside.AddComponent<Button>();
        menu.buyProText2 = Label(buyProInside, "TextBuyProInside", "BUY");
        Label(canvas, "TextProFeaturesTitle", "PRO VERSION");
        Label(canvas, "TextProFeatures", "Pick your colors.");
        Label(canvas, "TextProFeaturesBuy", "Buy Pro");
    }

    static void Game()
    {
        Controller();
        MainCamera();
        GameObject canvas = new GameObject("GameCanvas");
        canvas.AddComponent<Animator>();
        // Creates the notification label under the canvas and assigns it in one step; Program
        // reads it through GameCanvas.notificationText.
        canvas.AddComponent<GameCanvas>().notificationText = Label(canvas, "TextNotification", string.Empty);
        // A half width of 40 and a half height of 25 put the side walls at x = ±40 and the top and
        // bottom walls at y = ±25; the top wall is 81 wide.
        Arena(40, 25);
        GameObject wallPrefab = WallPrefab();
        // Cycle 1 is the only one that is not AI, so localPlayerAmount is 1 here, and it is the
        // cycle Program steers.
        Cycle(1, new Vector3(-30, -10, 0), Player.Direction.Right, false, false, wallPrefab);
        Cycle(2, new Vector3(30, 10, 0), Player.Direction.Left, true, false, wallPrefab);
        Cycle(3, new Vector3(-10, 20, 0), Player.Direction.Down, true, false, wallPrefab);
        Cycle(4, new Vector3(10, -20, 0), Player.Direction.Up, true, false, wallPrefab);
        // Unlike the menu's PowerUp, each pickup here has a tag and a collider.
        foreach (Vector3 position in new[] { new Vector3(5, -10, 0), new Vector3(-21, 2, 0), new Vector3(15, 5, 0) })
        {
            GameObject pickup = new GameObject("PowerUp");
            pickup.tag = "Powerup";
            pickup.transform.position = position;
            pickup.AddComponent<Collider2D>();
            pickup.AddComponent<PowerUp>();
        }
        Wall("Obstacle", new Vector3(-20, -20, 0), 3, 3).gameObject.AddComponent<Obstacle>();
        Wall("Obstacle", new Vector3(20, 18, 0), 3, 3).gameObject.AddComponent<Obstacle>();
    }

    static void Controller()
    {
        GameObject controller = new GameObject("GameController");
        GameController game = controller.AddComponent<GameController>();
        // Both sources are the same type on one object, so they are kept apart by assigning them
        // to these fields directly.
        game.musicSource = controller.AddComponent<AudioSource>();
        game.effectsSource = controller.AddComponent<AudioSource>();
        // These names are what Program prints after "plays the".
        game.endMusic = new AudioClip { name = "end music" };
        game.destroySound = new AudioClip { name = "destroy sound" };
        game.pickupSound = new AudioClip { name = "pickup sound" };
    }

    static GameObject MainCamera()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraScript>();
        return camera;
    }

    /// <summary>
    /// Border walls around an arena reaching halfWidth and halfHeight from its centre.
    /// </summary>
    static void Arena(float halfWidth, float halfHeight)
    {
        // With a half width of 30 and a half height of 20, the top wall spans x from -30.5 to
        // 30.5; the extra unit covers the corners where the side walls, 1 wide at x = ±30, stand.
        Wall("WallTop", new Vector3(0, halfHeight, 0), halfWidth * 2 + 1, 1);
        Wall("WallBottom", new Vector3(0, -halfHeight, 0), halfWidth * 2 + 1, 1);
        Wall("WallLeft", new Vector3(-halfWidth, 0, 0), 1, halfHeight * 2 + 1);
        Wall("WallRight", new Vector3(halfWidth, 0, 0), 1, halfHeight * 2 + 1);
    }

    /// <summary>
    /// The scale carries the wall's size, and the tag and layer put it among the things a cycle's
    /// mask selects.
    /// </summary>
    static Collider2D Wall(string name, Vector3 position, float width, float height)
    {
        GameObject wall = new GameObject(name);
        wall.tag = "Lightwall";
        wall.layer = lightwallLayer;
        wall.transform.position = position;
        wall.transform.localScale = new Vector3(width, height, 1);
        wall.AddComponent<Renderer>();
        return wall.AddComponent<Collider2D>();
    }

    static GameObject WallPrefab()
    {
        // Host.Prefab takes the object out of the scene list, so it gets no frames, but components
        // added to it afterwards still stay on it for Instantiate to copy.
        GameObject prefab = Host.Prefab("LightWall");
        prefab.tag = "Lightwall";
        prefab.layer = lightwallLayer;
        prefab.AddComponent<Renderer>();
        prefab.AddComponent<Collider2D>();
        return prefab;
    }

    static void Cycle(int id, Vector3 position, Player.Direction direction, bool ai, bool menu, GameObject wallPrefab)
    {
        GameObject cycle = new GameObject("Player" + id);
        cycle.tag = "Player";
        cycle.transform.position = position;
        cycle.AddComponent<Rigidbody2D>();
        cycle.AddComponent<Collider2D>();
        cycle.AddComponent<Renderer>();
        Child(cycle, "DeathParticles").AddComponent<ParticleSystem>();
        Player player = cycle.AddComponent<Player>();
        player.ID = id;
        player.startDirection = direction;
        player.AI = ai;
        player.menuPlayer = menu;
        // id must be between 1 and 4, or this index falls outside the four colours.
        player.playerColor = colors[id - 1];
        player.wallPrefab = wallPrefab;
        // This gives 256, the same layer bit as the walls.
        player.layerMask = 1 << lightwallLayer;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    static Text Label(GameObject parent, string name, string text)
    {
        Text label = Child(parent, name).AddComponent<Text>();
        label.text = text;
        return label;
    }
}
