/*
 * Drives the game with no engine or screen: it registers the two scenes, clicks through the menu
 * panels, then plays one match and steers cycle 1 with a swipe and three arrow keys. Play runs
 * until the victory flag is set or 120 s pass. After that it returns to the menu and exits. Every
 * frame goes through Step, which advances the host by one sixtieth of a second and prints what
 * changed: a new notification, clips newly played, and every two seconds where each cycle is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// The start: does the engine's part and no more. It runs frames at 60 a second of game time,
// presses the buttons, keys and swipes a player would, and prints what the player sees and hears.
const float frame = 1 / 60f;
const float matchBound = 120;
string[] panels = { "setup", "options", "help", "pro", "colors", "stats" };
// How many entries of each source's played list have been printed already, so that Step prints
// only the clips added since.
Dictionary<AudioSource, int> heard = new Dictionary<AudioSource, int>();
// The last notification text seen, so each one prints once; a change back to empty is recorded but
// not printed.
string shownNotification = string.Empty;

Scenes.Register();
Console.WriteLine("== Menu");
Application.LoadLevel("Menu");
// LoadLevel only queues the scene; this Step builds it and sends Awake, so its objects can be
// found only after it.
Step();
Say("menu opens on " + OpenPanel());
Run(3);
MainMenu menu = Find<MainMenu>("MenuCanvas");
Console.WriteLine($"Pro logo shown: {GameObject.Find("TextLogoPro") != null}; Buy Pro shown: {GameObject.Find("ButtonBuyPro") != null}, its text at grey {Find<Text>("TextBuyPro").color.r:F2}");
Console.WriteLine($"Start text colour {Rgb(Find<Text>("TextStart").color)}");
Press("STATS", menu.OpenStats);
Console.WriteLine("  " + Find<Text>("TextStats").text.Replace("\n", "\n  "));
Press("PRO", menu.OpenPro);
Press("colour button 1", () => menu.OpenColorPicker(1));
Press("OPTIONS", menu.OpenOptions);
Press("HELP", menu.OpenHelp);
Press("START", menu.OpenGameSelection);
menu.StartGame();
Console.WriteLine("== Game (PLAY pressed)");
Step();
// Found only after the Step above, because the Game scene exists only from that frame on; Heading
// reads it.
Player one = Find<Player>("Player1");
Run(1);
Swipe(new Vector2(400, 100), new Vector2(400, 300));
Run(0.7f);
Key(KeyCode.LeftArrow);
Run(0.9f);
Key(KeyCode.UpArrow);
Run(0.7f);
Key(KeyCode.RightArrow);
Animator victory = Find<Animator>("GameCanvas");
// The victory bool is checked before each frame, so the loop ends on the first frame after it is
// set, or after 120 s.
Run(matchBound, () => victory.GetBool("victory"));
Console.WriteLine(victory.GetBool("victory") ? "Victory panel open." : $"No cycle was victorious within {matchBound} s of game time.");

Console.WriteLine("== Menu");
Application.LoadLevel("Menu");
Step();
Console.WriteLine("  " + Find<Text>("TextStats").text.Replace("\n", "\n  "));
Find<MainMenu>("MenuCanvas").ExitGame();
Say("pressed EXIT");
while (!Host.quit)
{
    Step();
}
Console.WriteLine("The game has quit.");

void Step()
{
    Host.Step(frame);
    // The menu has no GameCanvas, so text is null there and the notification check is skipped.
    Text text = GameObject.Find("GameCanvas")?.GetComponent<GameCanvas>().notificationText;
    if (text != null && text.text != shownNotification)
    {
        shownNotification = text.text;
        if (text.text != string.Empty)
        {
            Say($"notification \"{text.text}\" in {Rgb(text.color)}");
        }
    }
    // Both scenes build a GameController, so this lookup finds one in either scene.
    GameController controller = Find<GameController>("GameController");
    foreach (AudioSource source in new[] { controller.musicSource, controller.effectsSource })
    {
        heard.TryGetValue(source, out int count);
        // If the list held 2 clips last frame and holds 3 now, only the third is printed.
        foreach (AudioClip clip in source.played.Skip(count))
        {
            Say("plays the " + clip.name);
        }
        heard[source] = source.played.Count;
    }
    // The whole part of time/2 changes only on the frame that crosses a multiple of 2 s, for
    // example 1.99 s to 2.01 s, which turns 0 into 1.
    if ((int)(Time.time / 2) != (int)((Time.time - frame) / 2))
    {
        foreach (GameObject cycle in GameObject.FindGameObjectsWithTag("Player"))
        {
            Player player = cycle.GetComponent<Player>();
            Say($"cycle #{player.ID} at ({cycle.transform.position.x:F1}, {cycle.transform.position.y:F1}) heading {player.moveDirection}");
        }
    }
}

void Run(float seconds, Func<bool> until = null)
{
    // t advances one frame per pass, and until is tested before each frame, so a condition already
    // true runs no frame at all.
    for (float t = 0; t < seconds && (until == null || !until()); t += frame)
    {
        Step();
    }
}

void Press(string button, Action click)
{
    // The click comes first, so that the frame runs before OpenPanel reads the animator.
    click();
    Step();
    Say($"pressed {button}: open panel {OpenPanel()}");
}

string OpenPanel()
{
    // Joins every panel name whose animator bool is true. The result is empty when none is set.
    return string.Join(", ", panels.Where(Find<Animator>("MenuCanvas").GetBool));
}

void Key(KeyCode key)
{
    // The host clears keysDown after each step, so the key counts as pressed for this one frame
    // only.
    Host.keysDown.Add(key);
    Step();
    Say($"pressed {key}: {Heading()}");
}

string Heading()
{
    return one.gameObject.activeSelf ? "cycle #1 heads " + one.moveDirection : "cycle #1 is destroyed";
}

void Swipe(Vector2 from, Vector2 to)
{
    // Began and Ended go in separate frames, because the host clears touches after each step.
    Host.touches.Add(new Touch { position = from, phase = TouchPhase.Began });
    Step();
    Host.touches.Add(new Touch { position = to, phase = TouchPhase.Ended });
    Step();
    Say($"swiped from ({from.x}, {from.y}) to ({to.x}, {to.y}): {Heading()}");
}

void Say(string line)
{
    Console.WriteLine($"{Time.time,7:F2}s  {line}");
}

static T Find<T>(string name)
{
    return GameObject.Find(name).GetComponent<T>();
}

static string Rgb(Color color)
{
    // The conversion clamps each channel to 0..1, scales it by 255 and rounds; 0.5 gives 127.5,
    // which Math.Round turns into 128.
    Color32 c = color;
    return $"rgb({c.r}, {c.g}, {c.b})";
}
