/*
 * Turns one typed line into one action on the running engine and returns what that action printed.
 * The constructor creates the data folder, makes it the persistent data path, optionally seeds the
 * random generator, resets the engine, registers the scenes, subscribes to the engine's URL and
 * quit events and loads Consent. Both event handlers write into one shared buffer, which Run
 * drains after each command and places ahead of the command's own result. Look walks every live
 * object and reports what a player would see, and it keeps per-system play counts between calls so
 * each particle play is reported once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The typed commands of the start (look, tap, set, type, drag, key, tilt, wait, scene, quit),
/// run against the engine stand-in. The tests call the same class.
/// </summary>
public class GameConsole
{
    /// <summary>
    /// Event lines gathered between Run calls; Run empties it each time, so each event line is
    /// returned once.
    /// </summary>
    readonly StringBuilder events = new StringBuilder();
    /// <summary>
    /// Set by the quit command or by the engine's quit request; Program stops reading input once it
    /// is true.
    /// </summary>
    public bool Ended { get; private set; }

    public GameConsole(string dataDir, int? seed = null)
    {
        Directory.CreateDirectory(dataDir);
        // GetFullPath resolves the folder against the current directory now, so persistentDataPath
        // is absolute.
        Application.persistentDataPath = Path.GetFullPath(dataDir);
        // Without a seed, the random state is left as the engine reset leaves it; with one,
        // UnityEngine.Random sequences repeat from run to run.
        if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
        Engine.Reset();
        Scenes.Register();
        Engine.UrlOpened += url => events.AppendLine("opened " + url);
        Engine.QuitRequested += () => { events.AppendLine("the game closes"); Ended = true; };
        Engine.LoadNow("Consent");
    }

    public string Run(string line)
    {
        // RemoveEmptyEntries drops the blanks that repeated spaces would leave; a blank line gives
        // no words, and Run then returns only the pending events.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string result = "";
        if (words.Length > 0)
        {
            // Any exception, such as a missing argument (index out of range) or a bad number,
            // becomes one "error: ..." line instead of ending the input loop.
            try { result = Command(words, line.Trim()); }
            catch (Exception e) { result = "error: " + e.Message; }
        }
        string said = events.ToString();
        events.Clear();
        // Trimming the final newline that AppendLine leaves means an empty string stands for
        // nothing to print, which Program skips.
        return (said + result).TrimEnd('\n', '\r');
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same whatever the machine's locale is.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    string Command(string[] w, string line)
    {
        switch (w[0])
        {
            case "look": return Look();
            // "tap name n" picks the n-th object with that name, counted from 1; without n, the
            // first is used.
            case "tap": return Tap(Find(w[1], w.Length > 2 ? int.Parse(w[2]) : 1));
            case "set": Find(w[1], 1).GetComponent<Slider>().value = F(w[2]); return "";
            case "type":
                // The text is taken from the raw line, so spaces inside it survive the split; for
                // "type EditName Ann Lee", IndexOf starts past "type" and finds the name at 5, and
                // 5 + 8 = 13 leaves " Ann Lee", trimmed to "Ann Lee".
                Find(w[1], 1).GetComponent<InputField>().text = line.Substring(line.IndexOf(w[1], 4) + w[1].Length).Trim();
                return "";
            case "drag":
                // The arguments are two screen points, x1 y1 x2 y2, and an optional duration that
                // defaults to 0.3 s.
                Drag(new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[3]), F(w[4])), w.Length > 5 ? F(w[5]) : 0.3f);
                return "";
            case "key":
                // The key is parsed without regard to case, and one frame runs so scripts polling
                // input see the release.
                Input.ReleaseKey(Enum.Parse<KeyCode>(w[1], true));
                Engine.Frame();
                return "";
            case "tilt": Input.acceleration = new Vector3(F(w[1]), F(w[2]), 0); return "";
            case "wait": Engine.Run(F(w[1])); return "";
            case "scene": Engine.LoadNow(w[1]); return "";
            // Unlike the engine's quit request, this ends the loop without writing "the game
            // closes".
            case "quit": Ended = true; return "";
            default: return "unknown command " + w[0];
        }
    }

    static GameObject Find(string name, int nth)
    {
        // Engine.Objects order decides which object is the n-th; Skip with 0 or a negative count
        // skips nothing, so those values act like 1.
        var found = Engine.Objects.Where(o => o.name == name).Skip(nth - 1).FirstOrDefault();
        if (found == null) throw new ArgumentException($"no object named {name} (number {nth}) in this scene");
        return found;
    }

    /// <summary>A button or toggle is clicked only while no canvas group above it blocks input.</summary>
    static string Tap(GameObject target)
    {
        var button = target.GetComponent<Button>();
        var toggle = target.GetComponent<Toggle>();
        // An object with neither a button nor a toggle gets OnMouseDown, as a click on a collider
        // would, and skips the canvas-group check below.
        if (button == null && toggle == null)
        {
            target.SendMessage("OnMouseDown");
            return "";
        }
        // Walks from the target up to its root; one group that is not interactable or does not
        // block raycasts anywhere on that chain refuses the tap.
        for (Transform t = target.transform; t != null; t = t.parent)
        {
            var group = t.GetComponent<CanvasGroup>();
            if (group != null && (!group.interactable || !group.blocksRaycasts))
                return target.name + " can't be tapped now";
        }
        if (button != null) button.onClick.Invoke();
        else toggle.isOn = toggle.group != null || !toggle.isOn;
        return "";
    }

    /// <summary>One finger from one screen point to another over that time, then lifted.</summary>
    static void Drag(Vector2 from, Vector2 to, float seconds)
    {
        // Moved steps are seconds divided by the frame time, rounded, with at least 1; at a frame
        // time of 0.02 s, 0.3 s gives 15 steps.
        int frames = Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime));
        Input.SetTouch(from, TouchPhase.Began);
        Engine.Frame();
        for (int i = 1; i <= frames; i++)
        {
            // At i equal to frames the lerp factor is 1, so the last Moved position is exactly the
            // end point; the whole drag takes frames + 2 engine frames.
            Input.SetTouch(Vector2.Lerp(from, to, (float)i / frames), TouchPhase.Moved);
            Engine.Frame();
        }
        Input.SetTouch(to, TouchPhase.Ended);
        Engine.Frame();
    }

    static float Alpha(Transform t)
    {
        // The product of every canvas group alpha from the object up to its root; any group at 0
        // hides the subtree, and with no groups the result is 1.
        float alpha = 1;
        for (; t != null; t = t.parent)
        {
            var group = t.GetComponent<CanvasGroup>();
            if (group != null) alpha *= group.alpha;
        }
        return alpha;
    }

    /// <summary>The material of a die's shown mesh.</summary>
    static string Material(Renderer[] meshes) => meshes.FirstOrDefault(r => r.enabled)?.material?.name ?? "hidden";

    /// <summary>How many plays of each particle system look has shown already.</summary>
    static readonly Dictionary<ParticleSystem, int> particlePlaysShown = new Dictionary<ParticleSystem, int>();

    /// <summary>What a player would see now.</summary>
    public static string Look()
    {
        var objects = Engine.Objects.ToList();
        // The name counts let Name prefix the parent only for duplicate names, so two "Face"
        // objects read "Keep1/Face" and "Keep2/Face"; duplicates at the root stay bare.
        var names = objects.GroupBy(o => o.name).ToDictionary(g => g.Key, g => g.Count());
        string Name(GameObject o) => names[o.name] > 1 && o.transform.parent != null ? o.transform.parent.name + "/" + o.name : o.name;
        string Pos(Vector2 p) => $"({p.x:0.#}, {p.y:0.#})";
        var lines = new List<string> { "scene " + Engine.SceneName };
        foreach (var o in objects)
        {
            bool shown = Alpha(o.transform) > 0;
            var text = o.GetComponent<Text>();
            if (shown && text != null && text.enabled && text.text.Length > 0)
                lines.Add($"text {Name(o)}: \"{text.text.Replace("\n", " / ")}\"");
            var image = o.GetComponent<Image>();
            string sprite = image != null && image.enabled && image.sprite != null
                ? $"[{image.sprite.name}]" + (image.color.a < 1 ? $" alpha {image.color.a:0.##}" : "") : "";
            // Hidden objects add nothing below, so their one-shots stay uncleared and their
            // particle counts stay unrecorded until a look sees them shown.
            if (!shown) continue;
            // Buttons are listed with their sprite; other images appear only with a sprite or a
            // visible colour, and a spriteless one is described by its alpha.
            if (o.GetComponent<Button>() != null) lines.Add($"button {Name(o)} {sprite}".TrimEnd());
            else if (image != null && image.enabled && (image.sprite != null || image.color.a > 0))
                lines.Add($"image {Name(o)} {(image.sprite == null ? $"alpha {image.color.a:0.##}" : sprite)}");
            var toggle = o.GetComponent<Toggle>();
            if (toggle != null) lines.Add($"toggle {Name(o)} {(toggle.isOn ? "on" : "off")}");
            var slider = o.GetComponent<Slider>();
            if (slider != null) lines.Add($"slider {Name(o)} {slider.value:0.##}");
            var field = o.GetComponent<InputField>();
            if (field != null) lines.Add($"input {Name(o)} \"{field.text}\"");
            var group = o.GetComponent<CanvasGroup>();
            var rect = o.transform as RectTransform;
            if (group != null) lines.Add($"group {Name(o)} alpha {group.alpha:0.##} at {Pos(rect.anchoredPosition)}");
            else if (rect != null && rect.childCount > 0 && rect.parent != null && o.GetComponent<Button>() == null) lines.Add($"panel {Name(o)} at {Pos(rect.anchoredPosition)}");
            var die = o.GetComponent<Dice>();
            if (die != null)
                lines.Add($"die {die.diceId + 1} face {die.currentSideUp} {Material(die.renderers)} at {die.transform.position}{(die.saved ? " saved" : "")}{(die.keep && !die.saved ? " kept" : "")}");
            var ndie = o.GetComponent<NDice>();
            if (ndie != null)
                lines.Add($"die {Name(o)} {(ndie.value > 0 ? "value " + ndie.value : "unread")} at {ndie.transform.position}{(ndie.selected ? " selected" : "")}");
            var hand = o.GetComponent<NPlayer>();
            if (hand != null && hand.diceInHand.Count > 0) lines.Add($"hand {string.Join(", ", hand.diceInHand.Select(d => d.value))}");
            var menuDie = o.GetComponent<SimpleDiceHandler>();
            if (menuDie != null)
                lines.Add($"die {Name(o)} {Material(menuDie.renderers)} at {menuDie.transform.position}");
            foreach (var particles in o.GetComponents<ParticleSystem>())
                if (particles.plays > particlePlaysShown.GetValueOrDefault(particles))
                {
                    lines.Add($"particles {Name(o)} played");
                    particlePlaysShown[particles] = particles.plays;
                }
            foreach (var source in o.GetComponents<AudioSource>())
            {
                if (source.clip != null)
                    lines.Add($"sound {Name(o)} {source.clip.name} {(source.isPlaying ? "playing" : "stopped")}{(source.loop ? " looping" : "")} volume {source.volume:0.##}");
                if (source.oneShots.Count > 0) lines.Add($"effects {Name(o)}: {string.Join(", ", source.oneShots.Select(c => c.name))}");
                // One-shots are cleared after each look so every effect is reported once.
                source.oneShots.Clear();
            }
        }
        // The mixer line appears only after a parameter has been set on it.
        if (SoundManager.instance != null && SoundManager.instance.masterMixer.values.Count > 0)
            lines.Add("mixer " + string.Join(", ", SoundManager.instance.masterMixer.values.Select(p => $"{p.Key} {p.Value:0.##}")));
        if (BannerView.AnyShown) lines.Add("banner shown");
        return string.Join("\n", lines);
    }
}
