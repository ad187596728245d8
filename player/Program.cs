// The start: a console stand-in of the Unity player. It lays out the scene's objects, runs frames at 60 a
// second of game time and reads one command a line from standard input (see README.md).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using com.puzzle.minigame;
using com.puzzle.minigame.bases;
using com.puzzle.minigame.framework.view;
using com.puzzle.minigame.views;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// One frame of game time at 60 frames a second, about 0.0167 s. The idle sleep truncates it to
    /// 16 ms.
    /// </summary>
    const float Frame = 1f / 60f;

    public static int Main(string[] args)
    {
        bool editor = args.Contains("--editor");
        BuildScene(editor);
        // Standard input is read on its own thread, so the main loop keeps stepping frames while
        // ReadLine blocks. The thread is a background thread, so it does not keep the process
        // alive after quit.
        var commands = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) commands.Add(line);
            // At the end of input the collection is marked complete. TryTake then keeps returning
            // false, and frames go on until a quit is requested.
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();

        while (!Engine.QuitRequested)
        {
            if (commands.TryTake(out var line))
            {
                // Blank lines and lines starting with # are skipped without an echo and without
                // the half-second wait.
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                try
                {
                    // Removing empty entries lets arguments be separated by several spaces.
                    Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
                }
                catch (Exception e)
                {
                    // A bad argument, an unknown name, a failed parse or a missing argument is
                    // printed after "!", and the loop goes on.
                    Console.WriteLine("! " + e.Message);
                }
                // Every command, even a failed one, is followed by half a second of game time, so
                // its effects settle before the next command is read.
                Engine.Advance(0.5f);
            }
            else
            {
                // With no command waiting, one frame runs and then the loop sleeps, so idle game
                // time runs close to real time.
                Engine.Step(Frame);
                Thread.Sleep((int)(Frame * 1000));
            }
        }
        Console.WriteLine("quit");
        return 0;
    }

    /// <summary>The objects the game's scene holds; the game's own code builds the rest.</summary>
    public static void BuildScene(bool editor)
    {
        var cam = new GameObject("Main Camera", typeof(Camera));
        // The tag lets Camera.main find this camera, and Drag depends on that.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0f, 0f, -10f);
        new GameObject("EventSystem", typeof(EventSystem));
        var slicer = new GameObject("Slicer2DController").AddComponent<Slicer2DController>();
        // The editor scene gets its own objects and its own slice handling, and returns before any
        // of the game's objects are made.
        if (editor)
        {
            new GameObject("ViewRoot");
            new GameObject("LevelEditorManager", typeof(LevelEditorManager));
            new GameObject("EditorRoot", typeof(EditorRoot));
            slicer.AddResultEvent(s => MonoSingleton<GameHintManager>.instance.OnSliceEnd(s));
            return;
        }
        new GameObject("BackGround_Sprite", typeof(SpriteRenderer));
        new GameObject("SceneGoods");
        slicer.AddSliceEndEvent((points, result) =>
        {
            // Slice ends go to CuttingGame only while its view is open.
            if (BaseView<CuttingGame>.instance.isOpenView) BaseView<CuttingGame>.instance.OnSliceEnd(points, result);
        });
        // The name is set because Instantiate would otherwise name the copy "LoadingView(Clone)".
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("prefabs/views/LoadingView")).name = "LoadingView";
        new GameObject("Root", typeof(Root));
    }

    /// <summary>Runs one command of the player's input.</summary>
    public static void Run(string[] c)
    {
        // c has at least one entry, because Main skips blank lines.
        switch (c[0])
        {
            case "click":
                var target = Find(c[1]);
                // Parents are searched too, so naming a button's child text still clicks the
                // nearest handler above it.
                var handler = target.GetComponentsInParent<IPointerClickHandler>().FirstOrDefault();
                if (handler == null) throw new ArgumentException(c[1] + " has nothing to click");
                handler.OnPointerClick(new PointerEventData(EventSystem.current));
                break;
            case "toggle":
                // Any word other than "on" turns the toggle off.
                Find(c[1]).GetComponent<Toggle>().isOn = c[2] == "on";
                break;
            case "drag":
                Drag(new Vector2(float.Parse(c[1]), float.Parse(c[2])), new Vector2(float.Parse(c[3]), float.Parse(c[4])));
                break;
            case "key":
                // Other key names parse case-insensitively, e.g. "space" gives KeyCode.Space.
                Input.PressKey(c[1] == "escape" ? KeyCode.Escape : (KeyCode)Enum.Parse(typeof(KeyCode), c[1], true));
                break;
            case "touch":
                Touch(Find(c[1]), Find(c[2]));
                break;
            case "wait":
                Engine.Advance(float.Parse(c[1]));
                break;
            case "show":
                foreach (var root in Engine.Roots) Show(root.transform, 0);
                break;
            case "pause":
            case "resume":
                // "pause" sets focus to false and then pause to true; "resume" does the reverse.
                Engine.SetApplicationFocus(c[0] == "resume");
                Engine.SetApplicationPause(c[0] == "pause");
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                throw new ArgumentException("unknown command " + c[0]);
        }
    }

    /// <summary>An active object by name or by the end of its path, such as MainView_ui/Begin_Game.</summary>
    static GameObject Find(string name)
    {
        // GameObject.Find sees only active objects, which is why the error says "active".
        var go = GameObject.Find(name);
        if (go == null) throw new ArgumentException("no active object " + name);
        return go;
    }

    static void Drag(Vector2 from, Vector2 to)
    {
        var cam = Camera.main;
        Input.mousePosition = cam.WorldToScreenPoint(from);
        Input.SetMouseButton(true);
        // The button is pressed at from, and then each of 10 frames moves the pointer a tenth of
        // the way, e.g. i = 5 puts it at the midpoint.
        for (int i = 1; i <= 10; i++)
        {
            Engine.Step(Frame);
            Input.mousePosition = cam.WorldToScreenPoint(Vector2.Lerp(from, to, i / 10f));
        }
        // One more frame runs with the button still down so the final position is seen, and then a
        // frame after the release lets the release be seen: 12 frames in all.
        Engine.Step(Frame);
        Input.SetMouseButton(false);
        Engine.Step(Frame);
    }

    /// <summary>The physics stand-in reports a contact between a and b to both.</summary>
    static void Touch(GameObject a, GameObject b)
    {
        var ca = a.GetComponentInChildren<Collider2D>();
        var cb = b.GetComponentInChildren<Collider2D>();
        // If either collider is a trigger, both sides get OnTriggerEnter2D instead of a collision.
        bool trigger = (ca != null && ca.isTrigger) || (cb != null && cb.isTrigger);
        // The loop runs twice, once with each object as self.
        foreach (var (self, other, mine, theirs) in new[] { (a, b, ca, cb), (b, a, cb, ca) })
        {
            // The message goes to the object that holds the collider, which may be a child, or to
            // the object itself when it has no collider.
            var receiver = mine != null ? mine.gameObject : self;
            if (trigger)
            {
                receiver.SendMessage("OnTriggerEnter2D", theirs, SendMessageOptions.DontRequireReceiver);
                continue;
            }
            // The single contact point is the midpoint of the two transforms.
            var contact = new ContactPoint2D { point = (self.transform.position + other.transform.position) / 2f };
            var collision = new Collision2D
            {
                collider = theirs,
                otherCollider = mine,
                rigidbody = other.GetComponentInParent<Rigidbody2D>(),
                contacts = new[] { contact },
            };
            receiver.SendMessage("OnCollisionEnter2D", collision, SendMessageOptions.DontRequireReceiver);
        }
    }

    static void Show(Transform t, int depth)
    {
        // An inactive object is skipped along with its whole subtree.
        if (!t.gameObject.activeSelf) return;
        var line = new string(' ', depth * 2) + t.name;
        var text = t.GetComponent<Text>();
        // Newlines are replaced so each object stays on one printed line.
        if (text != null && !string.IsNullOrEmpty(text.text)) line += " \"" + text.text.Replace("\n", " ") + "\"";
        var button = t.GetComponent<Selectable>();
        // A Toggle shows [on] or [off]; any other Selectable shows [button] or [disabled] by
        // whether it is interactable.
        if (button != null) line += button is Toggle toggle ? (toggle.isOn ? " [on]" : " [off]") : button.interactable ? " [button]" : " [disabled]";
        Console.WriteLine(line);
        foreach (Transform child in t) Show(child, depth + 1);
    }
}
