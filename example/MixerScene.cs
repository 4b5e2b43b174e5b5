using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's part, which Unity and its scene would do: builds the mixer's objects from the scripts
/// of src/, activates them, runs the player loop and turns typed lines into a user's input.
/// </summary>
public class MixerScene
{
    public CorePitch DeckLeft, DeckRight;
    public CorePads PadsLeft, PadsRight;
    public Core_CrossFader CrossFader;
    public Core_Folders Folders;
    public Core_KeyEscape KeyEscape;
    public CoreMain Main;
    public GameObject Window, Grid;
    private readonly List<GameObject> made = new List<GameObject>();

    public MixerScene()
    {
        // Cleared before any object is made, so the loop holds only this scene's objects, since
        // the tests build a new scene for each test.
        PlayerLoop.Clear();
        // Every Core gets its own number: Core_button raises each event with the numbers it
        // carries, so two Cores sharing a number would both handle the same buttons.
        DeckLeft = Deck("Left", 20);
        DeckRight = Deck("Right", 21);
        // The deck is built first because the bank needs its GameObject as Player, and a bank's
        // preset also loads that deck's track.
        PadsLeft = Pads("Left", 11, DeckLeft.gameObject);
        PadsRight = Pads("Right", 12, DeckRight.gameObject);

        // Made before the fader, which finds them by name at Awake.
        foreach (string name in new[] { "VolumeLeft", "VolumeRight", "MasterVolume" })
            Make(name).AddComponent<UISlider>().value = 1;
        GameObject fader = Make("CrossFader");
        fader.AddComponent<UISlider>().value = 0.5f;
        CrossFader = fader.AddComponent<Core_CrossFader>();
        CrossFader.number = 4;
        CrossFader.PlayerLeft = DeckLeft.gameObject;
        CrossFader.PlayerRight = DeckRight.gameObject;
        // Double-clicking this child centres the fader.
        CrossFader.Fader = Make("Fader", fader);

        Window = Make("Window");
        // A depth of -1 is the closed window the tests check for; opening the window raises it to
        // 20.
        Window.AddComponent<UIPanel>().depth = -1;
        tracer_obj parts = Window.AddComponent<tracer_obj>();
        parts.ScrollView = Make("ScrollView", Window);
        parts.ScrollView.AddComponent<UIPanel>().width = 400;
        parts.ScrollView.AddComponent<UIScrollView>();
        Grid = parts.Grid = Make("Grid", parts.ScrollView);
        Grid.AddComponent<UIGrid>();
        parts.close = Make("Close", Window);
        parts.Add = Make("Add", Window);
        // This row template stays under the root. Find and Rows match a row by the text of its
        // child named Label.
        GameObject row = Make("Prefab");
        row.AddComponent<UIWidget>();
        row.AddComponent<UIButton>();
        // Send refuses a row whose BoxCollider is disabled.
        row.AddComponent<BoxCollider>();
        row.AddComponent<UIDragScrollView>();
        Make("Label", row).AddComponent<UILabel>();
        Make("path", row).AddComponent<UILabel>();
        Make("icon", row).AddComponent<UISprite>();
        Folders = Make("Open").AddComponent<Core_Folders>();
        Folders.number = 3;
        Folders.Window = Window;
        Folders.Prefab = row;
        Folders.Player = DeckLeft.gameObject;

        KeyEscape = Make("KeyEscape").AddComponent<Core_KeyEscape>();
        KeyEscape.number = 2;
        Main = Make("Main").AddComponent<CoreMain>();
        Main.number = 1;

        // Objects are activated in the order they were made. GameObject.Find skips inactive
        // objects, so the volume sliders are already active when the fader's Awake looks them up.
        foreach (GameObject o in made)
            o.SetActive(true);
        // This first frame runs Start, and that is where Core_button raises WasStar.
        PlayerLoop.RunFrame();
    }

    /// <summary>
    /// Objects start inactive, so their Inspector fields are set before Awake.
    /// </summary>
    private GameObject Make(string name, GameObject parent = null)
    {
        GameObject o = new GameObject(name);
        made.Add(o);
        // A new GameObject starts active, and adding a component to an active object awakes it at
        // once. Deactivating here defers every Awake until the constructor has set the fields.
        o.SetActive(false);
        if (parent != null)
            o.transform.parent = parent.transform;
        return o;
    }

    private CorePitch Deck(string side, int number)
    {
        GameObject deck = Make("Deck" + side);
        deck.AddComponent<AudioSource>();
        CorePitch pitch = deck.AddComponent<CorePitch>();
        // The tests read MainPeaks from WaveRenderer on the left deck only.
        if (side == "Left")
            deck.AddComponent<WaveRenderer>();
        else
            deck.AddComponent<WaveRenderer3>();
        pitch.number = number;
        pitch.Power = Make("Power" + side, deck);
        // "Play" is the paused look; playing switches it to "Pause".
        pitch.Power.AddComponent<UIButton>().normalSprite = "Play";
        pitch._scrollview = Make("View" + side, deck).AddComponent<UIScrollView>();
        // A y of 1 is the stopped value; playing sets 0.3.
        pitch._scrollview.customMovement = new Vector2(0, 1);
        // diod is the view's own scrollbar, so dragging the view moves it; a drag of 100 gives
        // 0.1.
        pitch.diod = pitch._scrollview.verticalScrollBar = Make("Diod" + side, deck).AddComponent<UIProgressBar>();
        pitch._Control = Make("Drag" + side, deck);
        pitch._Control.AddComponent<UIDragScrollView>().scrollView = pitch._scrollview;
        pitch.Progress = Make("Progress" + side, deck).AddComponent<UISlider>();
        // Pressing the thumb mutes the deck until it is released.
        pitch.Thumb = Make("Thumb" + side, pitch.Progress.gameObject);
        pitch.Mvolume = 1;
        return pitch;
    }

    private CorePads Pads(string side, int number, GameObject player)
    {
        GameObject bank = Make("Pads" + side);
        CorePads pads = bank.AddComponent<CorePads>();
        pads.number = number;
        pads.Player = player;
        // A bank starts on preset 1, and a click loads the next one; after 18 it wraps to 1.
        pads.CurretnPreset = 1;
        Make("nomer", bank).AddComponent<UILabel>();
        pads.Pads = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            pads.Pads[i] = Make("Pad" + side + (i + 1), bank);
            pads.Pads[i].AddComponent<AudioSource>();
            // State and the tests reach Title through GetChild(0).GetChild(0), so Frame must stay
            // the pad's first child and Title Frame's first child.
            Make("Title", Make("Frame", pads.Pads[i])).AddComponent<UILabel>();
        }
        return pads;
    }

    /// <summary>
    /// A GameObject's name, or the Label text of a row in the file window.
    /// </summary>
    public GameObject Find(string name)
    {
        // Object names win over row labels, so a row labelled like an object, such as Close,
        // cannot be reached by its label.
        return GameObject.Find(name) ?? Rows().FirstOrDefault(r => Label(r) == name);
    }
    public GameObject[] Rows()
    {
        // Every child of Grid, in sibling order.
        return Enumerable.Range(0, Grid.transform.childCount).Select(i => Grid.transform.GetChild(i).gameObject).ToArray();
    }
    private static string Label(GameObject o, string child = "Label")
    {
        return o.transform.FindChild(child).GetComponent<UILabel>().text;
    }

    /// <summary>
    /// Does one typed line, then runs a frame; false for an unknown command or name.
    /// </summary>
    public bool Command(string line)
    {
        // Runs of spaces collapse, so a multi-word name is matched with single spaces.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank line does nothing and runs no frame.
        if (words.Length == 0)
            return true;
        // Trailing numbers are counted per command, and every word in between is the name. For
        // example, "drag DragLeft 0 100" gives the name "DragLeft" and the values {0, 100}.
        int numbers = words[0] == "drag" ? 2 : words[0] == "slider" ? 1 : 0;
        string name = string.Join(" ", words.Skip(1).Take(words.Length - 1 - numbers));
        // Numbers are parsed with the invariant culture, so "0.25" reads the same in every locale.
        // A word that is not a number throws instead of returning false.
        float[] values = words.Skip(words.Length - numbers).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
        switch (words[0])
        {
            case "click": return Send(name, "OnClick", null);
            case "doubleclick": return Send(name, "OnDoubleClick", null);
            case "press": return Send(name, "OnPress", true);
            case "release": return Send(name, "OnPress", false);
            case "drag": return Send(name, "OnDrag", new Vector2(values[0], values[1]));
            case "slider":
                GameObject target = Find(name);
                if (target == null || target.GetComponent<UISlider>() == null)
                    return Say("no slider named " + name);
                target.GetComponent<UISlider>().value = values[0];
                break;
            case "escape":
                // Event.current is set for one frame only; it is reset after that frame.
                Event.current = new Event { isKey = true, keyCode = KeyCode.Escape };
                break;
            case "wait":
                // Wait runs its own frames and skips the frame at the end.
                PlayerLoop.Run(float.Parse(name, CultureInfo.InvariantCulture));
                return true;
            case "banner":
                if (name == "open")
                    FullScreenBannerController.Open();
                else if (name == "close")
                    FullScreenBannerController.Close();
                else
                    return Say("banner takes open or close");
                break;
            case "state":
                State();
                return true;
            default:
                return Say("unknown command: " + words[0]);
        }
        // Send runs its own frame, so only slider, escape and banner reach this one.
        PlayerLoop.RunFrame();
        Event.current = new Event();
        return true;
    }
    private bool Send(string name, string message, object value)
    {
        GameObject target = Find(name);
        if (target == null)
            return Say("no object named " + name);
        // A disabled collider takes no touches, as in Unity.
        if (target.GetComponent<BoxCollider>() != null && !target.GetComponent<BoxCollider>().enabled)
            return Say(name + " takes no input now");
        // SendMessage reaches every component on the target, including its Core_button.
        target.SendMessage(message, value);
        PlayerLoop.RunFrame();
        return true;
    }
    /// <summary>
    /// Returning false lets callers write return Say(...).
    /// </summary>
    private static bool Say(string text)
    {
        Console.WriteLine(text);
        return false;
    }

    public void State()
    {
        foreach (CorePitch deck in new[] { DeckLeft, DeckRight })
        {
            AudioSource a = deck.GetComponent<AudioSource>();
            // The invariant culture keeps the decimal point as '.' in the output.
            Console.WriteLine(FormattableString.Invariant($"{deck.gameObject.name}: clip {a.clip?.name}, time {a.time:0.###}, playing {a.isPlaying}, pitch {a.pitch:0.###}, volume {a.volume:0.###}, Mvolume {deck.Mvolume:0.###}, diod {deck.diod.value:0.###}, progress {deck.Progress.value:0.###}, power {deck.Power.GetComponent<UIButton>().normalSprite}"));
        }
        foreach (CorePads bank in new[] { PadsLeft, PadsRight })
            Console.WriteLine(bank.gameObject.name + ": preset " + Label(bank.gameObject, "nomer") + ", titles " + string.Join(" | ", bank.Pads.Select(p => p.transform.GetChild(0).GetChild(0).GetComponent<UILabel>().text)));
        Console.WriteLine(FormattableString.Invariant($"CrossFader: {CrossFader.GetComponent<UISlider>().value:0.###}"));
        Console.WriteLine("PlayerPrefs: " + string.Join(", ", new[] { "fleftpreset", "frightpreset", "fleftplay", "frightplay" }.Select(k => k + " " + PlayerPrefs.GetInt(k))));
        // The selected row is the one whose button is in the Pressed state.
        GameObject selected = Rows().FirstOrDefault(r => r.GetComponent<UIButton>().state == UIButtonColor.State.Pressed);
        Console.WriteLine("Window: depth " + Window.GetComponent<UIPanel>().depth + ", rows " + string.Join(" | ", Rows().Select(r => Label(r))) + ", selected " + (selected != null ? Label(selected) : "none"));
        Console.WriteLine("Escape message: \"" + ForKeyEscape.CurrentMessege + "\"");
    }
}
