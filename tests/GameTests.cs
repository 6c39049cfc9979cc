using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The start's scenes in the engine stand-in, stepped frame by frame with the buttons, keys and
/// swipes a player would press. The engine's state is shared, so the tests are one class and run
/// one at a time.
/// </summary>
public class GameTests
{
    const float frame = 1 / 60f;
    /// <summary>
    /// A layer mask with only bit 8 set: Physics2D keeps a collider when (1 &lt;&lt; layer) &amp;
    /// mask is nonzero, so OverlapCircle with this mask sees layer-8 boxes alone.
    /// </summary>
    const int lightwalls = 1 << 8;
    static readonly string[] panels = { "setup", "options", "help", "pro", "colors", "stats" };

    /// <summary>
    /// xUnit makes a new instance for each test, so the scenes are registered again before every
    /// test.
    /// </summary>
    public GameTests()
    {
        Scenes.Register();
    }

    [Fact]
    public void EachMenuButtonOpensItsOwnPanelAlone()
    {
        MainMenu menu = LoadMenu();
        var buttons = new (Action, string)[] { (menu.OpenOptions, "options"), (menu.OpenHelp, "help"), (menu.OpenGameSelection, "setup"), (menu.OpenPro, "pro"), (menu.OpenStats, "stats") };
        // Each press is checked alone, so a panel that an earlier press left open fails the check.
        foreach ((Action press, string panel) in buttons)
        {
            press();
            Assert.Equal(new[] { panel }, OpenPanels());
        }
    }

    [Fact]
    public void TheFirstLaunchOpensHelpAndTheNextOpensSetup()
    {
        // Clearing the saved prefs makes this load a first launch; the second load then sees what
        // the first one stored.
        PlayerPrefs.DeleteAll();
        LoadMenu();
        Assert.Equal(new[] { "help" }, OpenPanels());
        LoadMenu();
        Assert.Equal(new[] { "setup" }, OpenPanels());
    }

    [Fact]
    public void PlayIsCountedUnderTheKeysTheStatsPanelShows()
    {
        // With the prefs cleared, every counter starts at 0, so each line of the stats text must
        // read exactly 1.
        PlayerPrefs.DeleteAll();
        Player[] cycles = Play();
        cycles[0].transform.position = new Vector3(5, -10, 0);   // onto the pickup ahead of it
        Run(0.1f);
        Swipe(new Vector2(400, 100), new Vector2(400, 300));
        Crash(cycles[1]);
        LoadMenu();
        Assert.Equal("Matches played: 1\nFinger swipes: 1\nPickups picked: 1\nPlayers destroyed: 1", Find<Text>("TextStats").text);
    }

    [Fact]
    public void UnpaidTheMenuOffersProAndBoughtProRewritesItsPanel()
    {
        MainMenu menu = LoadMenu();
        Assert.Null(GameObject.Find("TextLogoPro"));
        Assert.NotNull(GameObject.Find("ButtonBuyPro"));
        Text buyPro = Find<Text>("TextBuyPro");
        Color shade = buyPro.color;
        // About 12 frames, so the buy text's colour must change over time.
        Run(0.2f);
        Assert.NotEqual(shade, buyPro.color);
        menu.OpenColorPicker(1);
        Assert.Equal(new[] { "pro" }, OpenPanels());
        menu.BoughtPro();
        Assert.False(Find<Button>("ButtonBuyProInside").interactable);
        Assert.Equal(string.Empty, Find<Text>("TextProFeaturesTitle").text);
        Assert.StartsWith("Thank you", Find<Text>("TextProFeatures").text);
        Assert.Equal("*PRO*", Find<Text>("TextProFeaturesBuy").text);
        // BoughtPro rewrites the pro panel but leaves the static isPro flag false.
        Assert.False(GameController.isPro);
    }

    [Fact]
    public void UnpaidAPaletteClickPicksNoColour()
    {
        LoadMenu().OpenColorPicker(2);
        Color picked = Find<Text>("TextPickColor").color;
        // The click is fed straight into Host's mouse state for one frame, with no menu button
        // involved.
        Host.mouseDown = true;
        Host.mousePosition = new Vector3(100, 100, 0);
        Host.Step(frame);
        Assert.False(Find<Animator>("MenuCanvas").GetBool("colors"));
        Assert.Equal(picked, Find<Text>("TextPickColor").color);
    }

    [Fact]
    public void TheStartTextFadesThroughThePlayerColours()
    {
        LoadMenu();
        Text start = Find<Text>("TextStart");
        // The runs add up: the first check is at about 1 s, halfway from colour 0 to 1, and the
        // second at about 3 s, halfway from colour 1 to 2.
        Run(1);
        AssertNear(Color.Lerp(Scenes.colors[0], Scenes.colors[1], 0.5f), start.color);
        Run(2);
        AssertNear(Color.Lerp(Scenes.colors[1], Scenes.colors[2], 0.5f), start.color);
    }

    [Fact]
    public void PlayCountsTheMatchAndLoadsTheGameWhereTheCyclesRide()
    {
        int matches = PlayerPrefs.GetInt("matchesPlayed");
        Player one = Play()[0];
        Assert.Equal(matches + 1, PlayerPrefs.GetInt("matchesPlayed"));
        Assert.NotNull(GameObject.Find("GameCanvas"));
        float x = one.transform.position.x;
        Run(0.5f);
        // At 16 units a second (the velocity the turn tests see), 0.5 s moves the cycle 8 units;
        // the tolerance of 0.5 absorbs Run's frame rounding.
        Assert.Equal(x + 8, one.transform.position.x, 0.5f);
    }

    [Fact]
    public void ExitQuitsTheGame()
    {
        LoadMenu().ExitGame();
        Assert.True(Host.quit);
        // Host.quit is static, so it is reset for the tests that follow.
        Host.quit = false;
    }

    [Fact]
    public void KeysAndSwipesTurnTheCycleAndItsTrailFollows()
    {
        Player one = Play()[0];
        // With no gaps, every trail point checked below must have wall.
        one.makeGaps = false;
        Run(0.6f);   // past a gap that may have begun at the start
        Vector2 turn = one.transform.position;
        Key(KeyCode.UpArrow);
        Assert.Equal(new Vector2(0, 16), one.GetComponent<Rigidbody2D>().velocity);
        Run(0.3f);
        Vector2 swipe = one.transform.position;
        Swipe(new Vector2(400, 240), new Vector2(200, 240));
        Assert.Equal(new Vector2(-16, 0), one.GetComponent<Rigidbody2D>().velocity);
        Run(0.3f);
        // The points checked are: one unit before the turn, on the rightward leg; the middle of
        // the upward leg; and 1.5 units behind the cycle on its leftward leg.
        foreach (Vector2 trail in new[] { turn - Vector2.right, (turn + swipe) * 0.5f, (Vector2)one.transform.position + Vector2.right * 1.5f })
        {
            Assert.NotNull(Physics2D.OverlapCircle(trail, 0.1f, lightwalls));
        }
    }

    [Fact]
    public void ATurnGoesOntoTheOtherAxisOnlyAndOncePerCooldown()
    {
        Rigidbody2D one = Play()[0].GetComponent<Rigidbody2D>();
        // Left is the reverse of Right, on the same axis, so it is refused and the velocity stays
        // (16, 0).
        Key(KeyCode.LeftArrow);
        Assert.Equal(new Vector2(16, 0), one.velocity);
        Key(KeyCode.UpArrow);
        // Sent in the very next frame after the Up turn, so the cooldown refuses it.
        Key(KeyCode.RightArrow);
        Assert.Equal(new Vector2(0, 16), one.velocity);
        Run(0.1f);
        // Within about 0.1 s the cooldown has passed, so the same key now turns the cycle.
        Key(KeyCode.RightArrow);
        Assert.Equal(new Vector2(16, 0), one.velocity);
    }

    [Fact]
    public void AGapLeavesNoWallForHalfASecond()
    {
        Player one = Play()[0];
        one.gapTimer = Time.time;   // no gap of its own in this test; one begun at the start ends
        Run(0.6f);
        one.gapTimer = -100;        // the next frame begins a gap
        Host.Step(frame);
        Vector2 start = one.transform.position;
        // The wall should still be missing over roughly these 30 frames; the 0.2 s after them let
        // the wall beyond the gap grow past end + 1.
        Run(0.5f);
        Vector2 end = one.transform.position;
        Run(0.2f);
        // A radius of 0.5 around the gap's midpoint reaches about 0.5 units along the path either
        // way, and none of it should be wall.
        Assert.Null(Physics2D.OverlapCircle((start + end) * 0.5f, 0.5f, lightwalls));
        Assert.NotNull(Physics2D.OverlapCircle(start - Vector2.right, 0.1f, lightwalls));
        Assert.NotNull(Physics2D.OverlapCircle(end + Vector2.right, 0.1f, lightwalls));
    }

    [Fact]
    public void WithTwoLocalPlayersCycleOneTakesTheLeftHalfAndCycleTwoTheRight()
    {
        Player[] cycles = Play();
        GameController.localPlayerAmount = 2;
        cycles[1].AI = false;
        // This swipe is on the right half, so it turns only cycle #2 and leaves cycle #1 riding
        // right.
        Swipe(new Vector2(600, 100), new Vector2(600, 300));
        Assert.Equal(Player.Direction.Right, cycles[0].moveDirection);
        Assert.Equal(Player.Direction.Up, cycles[1].moveDirection);
        Run(0.1f);
        // A leftward swipe on the left half reaches cycle #1, which is riding right; the reverse
        // turn is refused, and cycle #2 is not touched.
        Swipe(new Vector2(200, 100), new Vector2(100, 100));
        Assert.Equal(Player.Direction.Up, cycles[1].moveDirection);
        Run(0.1f);   // the refused turn above took cycle #1's cooldown
        Swipe(new Vector2(200, 100), new Vector2(200, 300));
        Assert.Equal(Player.Direction.Up, cycles[0].moveDirection);
    }

    [Fact]
    public void ACycleIsDestroyedByAnotherLightWallButNotByItsOwnGrowingSegment()
    {
        int destroyed = PlayerPrefs.GetInt("playersDestroyed");
        Player[] cycles = Play();
        ParticleSystem particles = cycles[1].GetComponentInChildren<ParticleSystem>();
        Run(0.6f);
        // After 0.6 s the cycle's own newest wall lies under it, yet it stays active.
        Assert.NotNull(Physics2D.OverlapCircle(cycles[0].transform.position, 0.1f, lightwalls));
        Assert.True(cycles[0].gameObject.activeSelf);
        Crash(cycles[1]);
        Assert.False(cycles[1].gameObject.activeSelf);
        Assert.Equal("Player #2 has lost!", Notification().text);
        Assert.Equal(cycles[1].playerColor, Notification().color);
        GameController controller = Find<GameController>("GameController");
        Assert.Equal(controller.destroySound, controller.effectsSource.played.Last());
        Assert.True(particles.isPlaying);
        // After the crash, the particles are detached from the cycle and keep playing.
        Assert.Null(particles.transform.parent);
        Assert.Equal(destroyed + 1, PlayerPrefs.GetInt("playersDestroyed"));
        // One of the four game cycles is gone.
        Assert.Equal(3, CameraScript.playerAmount);

        LoadMenu();
        Player menuCycle = Find<Player>("Player1");
        Crash(menuCycle);
        Assert.False(menuCycle.gameObject.activeSelf);
        // The count after the menu cycle's crash, as asserted here.
        Assert.Equal(2, CameraScript.playerAmount);
    }

    [Fact]
    public void TheLastCycleStandingWinsOnce()
    {
        Player[] cycles = Play();
        Crash(cycles[1], cycles[2], cycles[3]);
        // The winner's body is stopped.
        Assert.Equal(Vector2.zero, cycles[0].GetComponent<Rigidbody2D>().velocity);
        Assert.Equal("Player #1 is victorious!", Notification().text);
        Assert.True(Find<Animator>("GameCanvas").GetBool("victory"));
        Run(1);
        GameController controller = Find<GameController>("GameController");
        // After a second, the music played holds the end music alone.
        Assert.Equal(new[] { controller.endMusic }, controller.musicSource.played);
    }

    [Fact]
    public void RidingIntoAPickupRemovesItAndGivesAPowerUp()
    {
        int picked = PlayerPrefs.GetInt("pickupsPicked");
        Player one = Play()[0];
        // The pickup at y -10 is the one the stats test steers cycle #1 onto.
        GameObject pickup = GameObject.FindGameObjectsWithTag("Powerup").First(p => p.transform.position.y == -10);
        one.transform.position = pickup.transform.position;
        Host.Step(frame);
        // Assert.Null compares the reference only; the overloaded == also treats a destroyed
        // Object as null, so the check goes through it.
        Assert.True(pickup == null);
        Assert.NotEqual(Player.Powerup.None, one.activePowerup);
        Assert.StartsWith("Player #1 has got ", Notification().text);
        GameController controller = Find<GameController>("GameController");
        Assert.Equal(controller.pickupSound, controller.effectsSource.played.Last());
        Assert.Equal(picked + 1, PlayerPrefs.GetInt("pickupsPicked"));
    }

    [Fact]
    public void PowerUpsSetTheirSpeedAndTheBaseSpeedComesBackAfterFourSeconds()
    {
        // With the match not started, the game scene is loaded straight away and no cycle moves,
        // so no crash ends the loop early.
        GameController.gameStarted = false;   // the cycles wait in place, so none rides off
        Application.LoadLevel("Game");
        Host.Step(frame);
        Player one = Find<Player>("Player1");
        foreach ((Player.Powerup powerup, float speed) in new[] { (Player.Powerup.Speed, 24f), (Player.Powerup.Slowdown, 8f), (Player.Powerup.Inverted, -16f) })
        {
            one.activePowerup = powerup;
            // The timer is set to 4 s and the Run(4) below lets it run out, after which the speed
            // must return to the base 16.
            one.powerupTimer = 4;
            Host.Step(frame);
            Assert.Equal(speed, one.speed);
            Run(4);
            Assert.Equal(Player.Powerup.None, one.activePowerup);
            Assert.Equal(16, one.speed);
        }
    }

    [Fact]
    public void AnAICycleTurnsAwayFromATrailAcrossItsLane()
    {
        Player[] cycles = Play();
        foreach (Player cycle in cycles)
        {
            cycle.randomTimer = Time.time;   // no turns at random in this test
        }
        // The cycles are held back from random turns, so any turn cycle #2 makes comes from the
        // trail ahead of it.
        Run(3);   // cycle #3's trail crosses #2's lane at x -10
        Assert.True(cycles[1].gameObject.activeSelf);
        Assert.NotEqual(Player.Direction.Left, cycles[1].moveDirection);
    }

    [Fact]
    public void TheGameCameraFollowsTheLivingCyclesWithinItsZoomBounds()
    {
        Player[] cycles = Play();
        Crash(cycles[1], cycles[3]);
        Camera camera = Camera.main;
        for (int i = 0; i < 60; i++)
        {
            Host.Step(frame);
            // The zoom stays between 20 and 80 on every frame, not only at the end.
            Assert.InRange(camera.orthographicSize, 20, 80);
        }
        Vector2 average = (cycles[0].transform.position + cycles[2].transform.position) / 2;
        // The camera should sit within 3 units of the two living cycles' midpoint.
        Assert.InRange(Vector2.Distance(average, camera.transform.position), 0, 3);

        // Two cycles held in place: the zoom settles at their spread, with no earlier frame and
        // no destroyed cycle in it.
        GameController.gameStarted = false;
        Application.LoadLevel("Game");
        Host.Step(frame);
        Crash(Find<Player>("Player2"), Find<Player>("Player4"));
        Run(5);
        float spread = Vector2.Distance(Find<Player>("Player1").transform.position, Find<Player>("Player3").transform.position);
        // Five seconds let the zoom settle at the distance between the two held cycles plus 4.
        Assert.Equal(spread + 4, Camera.main.orthographicSize, 0.5f);
    }

    [Fact]
    public void WithOneCycleLeftTheCameraZoomsInAndSpinsAndWithNoneItStays()
    {
        Player[] cycles = Play();
        Crash(cycles[1], cycles[2], cycles[3]);
        Camera camera = Camera.main;
        // A tilt lets the check below tell a spin about the camera's own z from any other turn.
        camera.transform.rotation = Quaternion.Euler(30, 0, 0);
        Run(2);
        Assert.Equal(20, camera.orthographicSize, 0.5f);
        Quaternion rotation = camera.transform.rotation;
        Host.Step(frame);
        Assert.NotEqual(rotation, camera.transform.rotation);
        // The precision of 4 compares Tilt to four decimal places.
        Assert.Equal(Tilt(Quaternion.Euler(30, 0, 0)), Tilt(camera.transform.rotation), 4);

        Crash(cycles[0]);
        Vector3 position = camera.transform.position;
        rotation = camera.transform.rotation;
        float size = camera.orthographicSize;
        Run(0.5f);
        // With every cycle destroyed, the camera keeps its position, rotation and size.
        Assert.Equal(position, camera.transform.position);
        Assert.Equal(rotation, camera.transform.rotation);
        Assert.Equal(size, camera.orthographicSize);
    }

    [Fact]
    public void TheMenuBackgroundMovesWithoutAMatch()
    {
        GameController.gameStarted = false;
        LoadMenu();
        Transform[] spinning = { Camera.main.transform, GameObject.Find("Obstacle").transform, GameObject.Find("PowerUp").transform };
        Quaternion tilted = Quaternion.Euler(30, 0, 0);   // a tilted piece spins about its own z only
        foreach (Transform piece in spinning)
        {
            piece.rotation = tilted;
        }
        Run(0.5f);
        foreach (GameObject cycle in GameObject.FindGameObjectsWithTag("Player"))
        {
            // Each Player-tagged cycle rides at speed 16, whatever its direction.
            Assert.Equal(16, Vector2.Distance(cycle.GetComponent<Rigidbody2D>().velocity, Vector2.zero), 0.01f);
        }
        foreach (Transform piece in spinning)
        {
            Assert.NotEqual(tilted, piece.rotation);
            Assert.Equal(Tilt(tilted), Tilt(piece.rotation), 4);
        }
        Transform pickup = spinning[2];
        Vector3 scale = pickup.localScale;
        Host.Step(frame);
        // The pickup's scale changes from one frame to the next.
        Assert.NotEqual(scale, pickup.localScale);
    }

    [Fact]
    public void TheSingleLocalPlayerIsToldItsColourUntilTheNotificationTimesOut()
    {
        Player one = Play()[0];
        Assert.Equal("You are this color!", Notification().text);
        Assert.Equal(one.playerColor, Notification().color);
        // The notification is cleared within about 2 s.
        Run(2.05f);
        Assert.Equal(string.Empty, Notification().text);
    }

    /// <summary>
    /// x² + y² of a rotation, which a spin about the object's own z leaves as it is.
    /// </summary>
    static float Tilt(Quaternion rotation)
    {
        return rotation.x * rotation.x + rotation.y * rotation.y;
    }

    static void Run(float seconds)
    {
        // The time is summed in float, so Run(0.5f) makes about 30 steps and rounding can add one
        // more.
        for (float t = 0; t < seconds; t += frame)
        {
            Host.Step(frame);
        }
    }

    static T Find<T>(string name)
    {
        // GameObject.Find skips inactive and destroyed objects, so a missing name gives null and
        // GetComponent then throws NullReferenceException.
        return GameObject.Find(name).GetComponent<T>();
    }

    static MainMenu LoadMenu()
    {
        Application.LoadLevel("Menu");
        Host.Step(frame);
        return Find<MainMenu>("MenuCanvas");
    }

    static string[] OpenPanels()
    {
        // GetBool is passed as the filter, so this returns the panel names whose Animator flag is
        // set, in the order of the panels array.
        return panels.Where(Find<Animator>("MenuCanvas").GetBool).ToArray();
    }

    /// <summary>
    /// PLAY in the menu; returns the game's cycles from #1 to #4.
    /// </summary>
    static Player[] Play()
    {
        // One step after StartGame lets the loaded game scene run a frame before its cycles are
        // looked up by name.
        LoadMenu().StartGame();
        Host.Step(frame);
        return Enumerable.Range(1, 4).Select(id => Find<Player>("Player" + id)).ToArray();
    }

    static Text Notification()
    {
        // This is the notification text held by the game canvas's GameCanvas script.
        return Find<GameCanvas>("GameCanvas").notificationText;
    }

    /// <summary>
    /// Puts the cycles onto the arena's right border wall for one frame.
    /// </summary>
    static void Crash(params Player[] cycles)
    {
        foreach (Player cycle in cycles)
        {
            // The y is kept and the centre is put on the wall's x, so the x test in Physics2D's
            // Overlaps passes for any nonzero widths and the cycle meets the wall wherever it
            // rides.
            cycle.transform.position = new Vector3(GameObject.Find("WallRight").transform.position.x, cycle.transform.position.y, 0);
        }
        Host.Step(frame);
    }

    static void Key(KeyCode key)
    {
        // The key is added to Host's input set, then one frame runs with it.
        Host.keysDown.Add(key);
        Host.Step(frame);
    }

    static void Swipe(Vector2 from, Vector2 to)
    {
        // A swipe takes two frames: the touch begins in the first and ends in the second.
        Host.touches.Add(new Touch { position = from, phase = TouchPhase.Began });
        Host.Step(frame);
        Host.touches.Add(new Touch { position = to, phase = TouchPhase.Ended });
        Host.Step(frame);
    }

    static void AssertNear(Color expected, Color actual)
    {
        // The red, green and blue differences are added up and alpha is ignored, so a colour
        // passes when it is close after Run's frame rounding.
        Assert.InRange(Math.Abs(expected.r - actual.r) + Math.Abs(expected.g - actual.g) + Math.Abs(expected.b - actual.b), 0, 0.05f);
    }
}
