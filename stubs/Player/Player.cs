/*
 * Stand-in for the Unity player on the phone: boots the app (its [RuntimeInitializeOnLoadMethod]
 * methods), runs frames at 60 a second and takes one command a line on standard input:
 *   click PATH | type PATH TEXT | select PATH N | drag PATH DX DY | back
 *   send OBJECT METHOD [ARG]   (what the Java side's UnitySendMessage does)
 *   wait SECONDS | screen | quit
 * PATH is a path from a root object, e.g. Canvas/MainPanel/Bottom/zhuye (spaces allowed); among
 * children of the same name, NAME#2 is the second (screen prints it so).
 * Debug.Log lines are printed as they come.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Player
{
    const float Frame = 1f / 60;
    readonly TextWriter output;
    readonly bool realTime;
    readonly Stopwatch clock = Stopwatch.StartNew();
    double nextFrame;

    public Player(TextWriter output, bool realTime)
    {
        this.output = output;
        this.realTime = realTime;
    }

    public static void Main()
    {
        Console.OutputEncoding = Encoding.UTF8;
        Player player = new Player(Console.Out, true);
        BlockingCollection<string> lines = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.Add("quit");
        });
        reader.IsBackground = true;
        reader.Start();
        Engine.Boot(typeof(AppManager).Assembly);
        while (!Engine.QuitRequested)
        {
            while (lines.TryTake(out string line) && !Engine.QuitRequested) player.Execute(line);
            player.Frames(Frame);
        }
    }

    /// <summary>Runs frames for the given seconds, in real time for the player.</summary>
    public void Frames(float seconds)
    {
        if (!realTime) { Engine.Run(seconds); return; }
        for (float t = 0; t < seconds - 0.0001f && !Engine.QuitRequested; t += Frame)
        {
            nextFrame += Frame;
            double wait = nextFrame - clock.Elapsed.TotalSeconds;
            if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            else if (wait < -1) nextFrame = clock.Elapsed.TotalSeconds;
            Engine.Step(Frame);
        }
    }

    public void Execute(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return;
        output.WriteLine("> " + line);
        string[] words = line.Split(' ');
        string rest = line.Substring(words[0].Length).Trim();
        try
        {
            switch (words[0])
            {
                case "click": Click(Need(rest)); break;
                case "type":
                    GameObject field = Prefix(rest, out string text, g => g.GetComponent<InputField>() != null);
                    // Setting text directly raises onValueChanged but not onEndEdit, whereas
                    // typing on the phone ends with onEndEdit.
                    Need(field, rest).GetComponent<InputField>().text = text;
                    break;
                case "select": Need(Prefix(rest, words.Length - 2), rest).GetComponent<Dropdown>().value = int.Parse(words.Last()); break;
                case "drag": Drag(Need(Prefix(rest, words.Length - 3), rest), Num(words[words.Length - 2]), Num(words[words.Length - 1])); break;
                case "back": Input.PressBack(); break;
                case "send":
                    GameObject target = GameObject.Find(words[1]);
                    Need(target, words[1]).SendMessage(words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : string.Empty);
                    break;
                case "wait": Frames(Num(words[1])); break;
                case "screen": Screen(); break;
                case "quit": Application.Quit(); break;
                default: output.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (ArgumentException e) { output.WriteLine(e.Message); }
    }

    static string Round(float v) { return Math.Round(v, 2).ToString("0.##", CultureInfo.InvariantCulture).Replace("-0", "0"); }

    static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>The active object at a path from a root object, or null.</summary>
    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        foreach (GameObject root in Engine.Roots)
        {
            if (root.name != parts[0] || !root.activeInHierarchy) continue;
            Transform t = root.transform;
            for (int i = 1; i < parts.Length && t != null; i++)
            {
                int hash = parts[i].LastIndexOf('#'), n = 1;
                string name = hash > 0 && int.TryParse(parts[i].Substring(hash + 1), out n) ? parts[i].Substring(0, hash) : parts[i];
                t = t.Cast<Transform>().Where(c => c.name == name).Skip(Math.Max(n, 1) - 1).FirstOrDefault();
            }
            if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
        }
        return null;
    }

    GameObject Need(string path) { return Need(Find(path), path); }
    static GameObject Need(GameObject go, string path)
    {
        if (go == null) throw new ArgumentException("no active object " + path);
        return go;
    }

    /// <summary>The object named by the first `words` words of rest.</summary>
    static GameObject Prefix(string rest, int words)
    {
        string[] w = rest.Split(' ');
        return words < 1 ? null : Find(string.Join(" ", w.Take(words)));
    }
    static GameObject Prefix(string rest, out string after, Func<GameObject, bool> fits)
    {
        string[] w = rest.Split(' ');
        for (int n = w.Length; n > 0; n--)
        {
            GameObject go = Find(string.Join(" ", w.Take(n)));
            if (go != null && fits(go)) { after = string.Join(" ", w.Skip(n)); return go; }
        }
        after = string.Empty;
        return null;
    }

    /// <summary>
    /// Down, up and click go straight to this object, or the nearest parent handling each, at a
    /// fixed point; the real player raycasts the touch, so there a covered or non-raycast object
    /// would not be clicked.
    /// </summary>
    static void Click(GameObject go)
    {
        PointerEventData data = new PointerEventData { position = new Vector2(540, 960) };
        ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown(d));
        ExecuteEvents.ExecuteHierarchy<IPointerUpHandler>(go, data, (h, d) => h.OnPointerUp(d));
        ExecuteEvents.ExecuteHierarchy<IPointerClickHandler>(go, data, (h, d) => h.OnPointerClick(d));
    }

    void Drag(GameObject go, float dx, float dy)
    {
        const int steps = 10;
        Vector2 start = new Vector2(540, 960), step = new Vector2(dx / steps, dy / steps);
        PointerEventData data = new PointerEventData { position = start };
        ExecuteEvents.ExecuteHierarchy<IBeginDragHandler>(go, data, (h, d) => h.OnBeginDrag(d));
        for (int i = 0; i < steps; i++)
        {
            data.delta = step;
            data.position = data.position + step;
            ExecuteEvents.ExecuteHierarchy<IDragHandler>(go, data, (h, d) => h.OnDrag(d));
            Frames(Frame);
        }
        ExecuteEvents.ExecuteHierarchy<IEndDragHandler>(go, data, (h, d) => h.OnEndDrag(d));
    }

    /// <summary>Prints the active objects as an indented tree with their texts and states.</summary>
    public void Screen()
    {
        foreach (GameObject root in Engine.Roots.ToArray())
            if (root.activeInHierarchy) Print(root.transform, 0);
    }

    void Print(Transform t, int depth, int nth = 1)
    {
        StringBuilder sb = new StringBuilder(new string(' ', depth * 2)).Append(t.name).Append(nth > 1 ? "#" + nth : "");
        GameObject go = t.gameObject;
        Text text = go.GetComponent<Text>();
        if (text != null && text.text.Length > 0) sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
        InputField input = go.GetComponent<InputField>();
        if (input != null) sb.Append(" [input \"").Append(input.text).Append("\"]");
        Selectable sel = go.GetComponent<Selectable>();
        if (go.GetComponent<Button>() != null) sb.Append(" [button]");
        if (go.GetComponent<Toggle>() is Toggle tog) sb.Append(tog.isOn ? " [on]" : " [off]");
        if (go.GetComponent<Dropdown>() is Dropdown dd) sb.Append(" [option ").Append(dd.value).Append(']');
        if (go.GetComponent<Slider>() is Slider sl) sb.Append(" [").Append(sl.value.ToString("0.#")).Append('/').Append(sl.maxValue.ToString("0.#")).Append(']');
        if (go.GetComponent<ScrollRect>() is ScrollRect sr) sb.Append(" [scroll ").Append(Round(sr.horizontalNormalizedPosition)).Append(',').Append(Round(sr.verticalNormalizedPosition)).Append(']');
        if (go.GetComponent<RawImage>() is RawImage raw && raw.texture != null) sb.Append(" <").Append(raw.texture.name).Append('>');
        if (sel != null && !sel.interactable) sb.Append(" (disabled)");
        output.WriteLine(sb.ToString());
        Transform[] children = t.Cast<Transform>().ToArray();
        for (int i = 0; i < children.Length; i++)
            if (children[i].gameObject.activeSelf) Print(children[i], depth + 1, children.Take(i + 1).Count(c => c.name == children[i].name));
    }
}
