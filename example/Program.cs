// The host's part of the engine, on the console: opens a scene, reads one command a line (wait, tap,
// press, type, hold, load), runs frames and prints the screen as text. Every result comes from src/.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// All arguments are joined with spaces, so a scene name such as High Score can be given unquoted,
// and Main Menu is the default. Play only queues the scene, so this first Frame builds it and runs
// its Awake and Start before the first Print.
PlayerLoop.Play(args.Length > 0 ? string.Join(" ", args) : "Main Menu");
PlayerLoop.Frame();
Print();
string line;
while ((line = Console.ReadLine()) != null)
{
    // Splits at the first space only. For example, "hold space 1.5" gives the command "hold" and
    // the rest "space 1.5". A blank line gives "", which the first case skips without printing.
    string[] words = line.Trim().Split(' ', 2);
    string rest = words.Length > 1 ? words[1].Trim() : "";
    try
    {
        switch (words[0])
        {
            case "":
                continue;
            case "wait":
                // Run turns seconds into whole frames of 0.02 s, so "wait 0.5" runs 25 frames.
                // Parsing with the invariant culture means "0.5" works in every locale.
                PlayerLoop.Run(Seconds(rest));
                break;
            case "tap":
                // Only active tagged objects are listed, in creation order, which is the same
                // numbering Print shows. So "tap 3" hits cell 3 on the screen. A non-number fails
                // in int.Parse and goes to the catch below.
                GameObject[] tiles = GameObject.FindGameObjectsWithTag("Tiles");
                int tile = int.Parse(rest);
                if (tile < 0 || tile >= tiles.Length)
                {
                    throw new ArgumentException("there is no tile " + tile + " on the board");
                }
                // Click only queues the tap, and the Frame after it delivers OnMouseDown.
                PlayerLoop.Click(tiles[tile]);
                PlayerLoop.Frame();
                break;
            case "press":
                Press(rest);
                PlayerLoop.Frame();
                break;
            case "type":
                // This sets the text even while its panel is hidden, and runs no frame. Outside a
                // scene that has this object, First throws and the catch reports it.
                Scripts<Text>().First(t => t.gameObject.name == "Input Name Text").text = rest;
                break;
            case "hold":
                string[] key = rest.Split(' ', 2);
                // A missing duration throws here, before the key is added, so no key stays held.
                float seconds = Seconds(key.Length > 1 ? key[1] : "");
                Input.held.Add(key[0]);
                PlayerLoop.Run(seconds);
                Input.held.Remove(key[0]);
                break;
            case "load":
                PlayerLoop.Play(rest);
                PlayerLoop.Frame();
                break;
            default:
                throw new ArgumentException("unknown command " + words[0] + " (wait, tap, press, type, hold, load)");
        }
        Print();
    }
    catch (Exception e)
    {
        // Script exceptions arrive unwrapped (DoNotWrapExceptions), so their own message is shown.
        // A failed command skips Print.
        Console.WriteLine("Cannot do that: " + e.Message);
    }
}

static float Seconds(string text) => float.Parse(text, CultureInfo.InvariantCulture);

// This covers components of every scene object, active or not, in creation order. Prefabs are
// never in objects.
static T[] Scripts<T>() => PlayerLoop.objects.SelectMany(o => o.components).OfType<T>().ToArray();

// A Unity button's OnClick: a public method of a script in the scene, with TEXT as its string argument.
static void Press(string text)
{
    // For example, "press Type.Method some text" gives the type "Type", the method "Method" and
    // the argument "some text". A name with no dot, or with more than one, leaves method null.
    string[] words = text.Split(' ', 2);
    string[] names = words[0].Split('.');
    // Only an active script whose type name matches exactly is used.
    MonoBehaviour script = Scripts<MonoBehaviour>().FirstOrDefault(s => s.GetType().Name == names[0] && s.gameObject.activeInHierarchy);
    MethodInfo method = names.Length == 2 ? script?.GetType().GetMethod(names[1]) : null;
    if (method == null)
    {
        throw new ArgumentException("no script in this scene has a method " + words[0]);
    }
    // The text goes to the first parameter, and every other parameter gets its default value. A
    // parameterless method ignores the text.
    object[] arguments = method.GetParameters().Select((p, i) => i == 0 && words.Length > 1 ? words[1] : p.DefaultValue).ToArray();
    method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, arguments, null);
}

static void Print()
{
    GameObject[] shown = PlayerLoop.objects.Where(o => o.activeInHierarchy).ToArray();
    Console.WriteLine("== " + PlayerLoop.sceneName);
    foreach (GameObject shownObject in shown.Where(o => o.GetComponent<Text>() != null))
    {
        Console.WriteLine(shownObject.name + ": " + shownObject.GetComponent<Text>().text);
    }
    GameObject[] tiles = GameObject.FindGameObjectsWithTag("Tiles");
    GameObject[] marks = GameObject.FindGameObjectsWithTag("Effects");
    // Cells are printed four to a row, with a break after every fourth cell and after the last.
    // Nine tiles give rows 0–3, 4–7 and 8.
    for (int i = 0; i < tiles.Length; i++)
    {
        Vector3 at = tiles[i].transform.position;
        // A tile counts as marked when an active Effects object lies within 0.5 of it on both x
        // and y.
        bool marked = marks.Any(m => Math.Abs(m.transform.position.x - at.x) < 0.5f && Math.Abs(m.transform.position.y - at.y) < 0.5f);
        string cell = i + ":" + tiles[i].GetComponent<SpriteRenderer>().sprite.name + (marked ? "[X]" : "");
        Console.Write(cell.PadRight(16) + (i % 4 == 3 || i == tiles.Length - 1 ? "\n" : ""));
    }
    // Active objects are picked by name pieces, to show which panels and buttons are up.
    string[] panels = shown.Select(o => o.name).Where(n => n.Contains("Panel") || n.Contains("Menu") || n.Contains("Button") || n.StartsWith("Glow")).ToArray();
    if (panels.Length > 0)
    {
        Console.WriteLine("showing: " + string.Join(", ", panels));
    }
    SpriteRenderer background = GameObject.Find("Background")?.GetComponent<SpriteRenderer>();
    if (background != null)
    {
        Console.WriteLine("background: " + background.color);
    }
    // The sound line appears only in scenes with a SoundCtrl. It lists every source that is
    // playing or paused.
    SoundCtrl sound = Scripts<SoundCtrl>().FirstOrDefault();
    if (sound != null)
    {
        string[] sounds = Scripts<AudioSource>().Where(s => s.isPlaying || s.isPaused).Select(s => s.clip.name + (s.isPaused ? " (paused)" : "")).ToArray();
        Console.WriteLine("sound" + (sound.mute ? " (muted): " : ": ") + string.Join(", ", sounds));
    }
}
