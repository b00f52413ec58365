// The host's commands: what a player does (clicks, typing, waiting) and reads (screen).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    static bool _started;

    /// <summary>Starts the program afresh: builds each scene as it loads, and loads the main menu.</summary>
    public static void Start()
    {
        PlayerLoop.Reset();
        if (!_started)
        {
            SceneManager.sceneLoaded += (scene, mode) => Scenes.Build(scene.name);
            _started = true;
        }
        SceneManager.LoadScene("mainMenu");
        PlayerLoop.Step(2);
    }

    /// <summary>Runs one command line and returns what it prints.</summary>
    public static string Run(string line)
    {
        string[] words = Split(line);
        if (words.Length == 0) return "";
        try
        {
            switch (words[0])
            {
                case "screen":
                    return Screen();
                case "frames":
                    PlayerLoop.Step(int.Parse(words[1]));
                    return "";
                case "click":
                    if (words.Length > 2) Click(Find(words[1]), words[2], words.Skip(3).ToArray());
                    else Press(Find(words[1]));
                    break;
                case "type":
                    Find(words[1]).GetComponent<InputField>().text = words.Length > 2 ? words[2] : "";
                    break;
                case "tap":
                    Tap(Find(words[1]), 0);
                    break;
                case "hold":
                    Tap(Find(words[1]), (int)(float.Parse(words[2], CultureInfo.InvariantCulture) / PlayerLoop.FrameTime));
                    break;
                case "drag":
                    Drag(Find(words[1]), Find(words[2]));
                    break;
                case "slider":
                    Find(words[1]).GetComponent<Slider>().value = float.Parse(words[2], CultureInfo.InvariantCulture);
                    break;
                case "hex":
                    PointAt(int.Parse(words[1]), int.Parse(words[2]), words.Length > 3 ? float.Parse(words[3], CultureInfo.InvariantCulture) : 0f);
                    return "";
                default:
                    return "unknown command: " + words[0];
            }
        }
        catch (Exception e)
        {
            if (e is TargetInvocationException) e = e.InnerException;
            return "error: " + e.Message;
        }
        PlayerLoop.Step();
        return "";
    }

    static string[] Split(string line)
    {
        List<string> words = new List<string>();
        StringBuilder word = null;
        bool quoted = false;
        foreach (char c in line.Trim())
        {
            if (c == '"') { quoted = !quoted; word = word ?? new StringBuilder(); continue; }
            if (c == ' ' && !quoted)
            {
                if (word != null) words.Add(word.ToString());
                word = null;
                continue;
            }
            (word = word ?? new StringBuilder()).Append(c);
        }
        if (word != null) words.Add(word.ToString());
        return words.ToArray();
    }

    /// <summary>An active object by its path from a scene root; "#n" in a path is the n-th child.</summary>
    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        Transform t = PlayerLoop.Roots().Where(r => r.activeInHierarchy && r.name == parts[0]).Select(r => r.transform).FirstOrDefault();
        foreach (string part in parts.Skip(1))
        {
            if (t == null) break;
            int index;
            t = part.StartsWith("#") && int.TryParse(part.Substring(1), out index)
                ? (index < t.childCount ? t.GetChild(index) : null)
                : t.Cast<Transform>().FirstOrDefault(c => c.name == part && c.gameObject.activeInHierarchy);
        }
        if (t == null || !t.gameObject.activeInHierarchy) throw new ArgumentException("nothing active at " + path);
        return t.gameObject;
    }

    /// <summary>
    /// While a blocking window is open, a click beside it lands on the input blocker, which
    /// tells the windows to break; the click goes no further.
    /// </summary>
    static bool Blocked(GameObject go)
    {
        Modals modals = UnityEngine.Object.FindObjectOfType<Modals>();
        if (modals == null || !Modals.IsThereBlockingModal() || go.transform.IsChildOf(modals.transform)) return false;
        modals.OnBreakModals();
        return true;
    }

    /// <summary>Calls the method a button's onClick would call, on the object's component that has it.</summary>
    public static void Click(GameObject go, string method, params string[] args)
    {
        foreach (Component c in go.GetComponents<Component>())
        {
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null) continue;
            object[] values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
            m.Invoke(c, values);
            return;
        }
        throw new ArgumentException("no " + method + " on " + go.name);
    }

    static void Send<T>(GameObject go, Action<T> message)
    {
        foreach (T handler in go.GetComponents<T>()) message(handler);
    }

    /// <summary>A pointer pressed on a UI element, held for some frames, and released on it.</summary>
    public static void Tap(GameObject go, int heldFrames)
    {
        if (Blocked(go)) return;
        PointerEventData data = new PointerEventData { position = go.transform.position, pressPosition = go.transform.position, pointerPress = go };
        Send<IPointerDownHandler>(go, h => h.OnPointerDown(data));
        PlayerLoop.Step(heldFrames);
        Send<IPointerUpHandler>(go, h => h.OnPointerUp(data));
        Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
    }

    /// <summary>Drags a UI element onto another, as the event system tells them.</summary>
    public static void Drag(GameObject from, GameObject to)
    {
        if (Blocked(from)) return;
        PointerEventData data = new PointerEventData { position = from.transform.position, pressPosition = from.transform.position, pointerDrag = from };
        Send<IPointerDownHandler>(from, h => h.OnPointerDown(data));
        Send<IBeginDragHandler>(from, h => h.OnBeginDrag(data));
        data.dragging = true;
        data.position = to.transform.position;
        Send<IDragHandler>(from, h => h.OnDrag(data));
        Send<IDropHandler>(to, h => h.OnDrop(data));
        Send<IEndDragHandler>(from, h => h.OnEndDrag(data));
        data.dragging = false;
        Send<IPointerUpHandler>(from, h => h.OnPointerUp(data));
    }

    /// <summary>A pointer click (or a press held for some seconds) on the world at a hex, through the camera.</summary>
    public static void PointAt(int x, int y, float seconds)
    {
        MapController map = PlayerLoop.SceneObjects().Select(o => o.GetComponent<MapController>()).FirstOrDefault(m => m != null && m.isActiveAndEnabled);
        if (map == null) throw new InvalidOperationException("no map in the scene");
        GameObject hex = map.GetHexagonObject(x, y);
        if (hex == null) throw new ArgumentException("no hex at " + x + " " + y);
        if (Blocked(hex)) return;
        Input.SetPointer(Camera.main.WorldToScreenPoint(hex.transform.position), true);
        PlayerLoop.Step(1 + (int)(seconds / PlayerLoop.FrameTime));
        // Released over the hex still, though the camera may have glided meanwhile.
        Input.SetPointer(Camera.main.WorldToScreenPoint(hex.transform.position), false);
        PlayerLoop.Step();
    }

    /// <summary>A player's click on a button: refused while it is disabled.</summary>
    public static void Press(GameObject go)
    {
        Button button = go.GetComponent<Button>();
        if (button == null) throw new ArgumentException(go.name + " is not a button");
        if (!button.interactable) throw new InvalidOperationException(go.name + " is disabled");
        if (Blocked(go)) return;
        button.OnPointerClick(new PointerEventData { pointerPress = go });
    }

    static object Convert(string value, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, value);
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    /// <summary>The texts of the active objects and their buttons, one a line.</summary>
    public static string Screen()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject root in PlayerLoop.Roots())
            Print(root.transform, root.name, sb);
        return sb.ToString().TrimEnd('\n');
    }

    static void Print(Transform t, string path, StringBuilder sb, bool inButton = false)
    {
        if (!t.gameObject.activeInHierarchy) return;
        // A panel whose animator rests in its "Hidden" state is off the screen.
        Animator animator = t.GetComponent<Animator>();
        if (animator != null && animator.GetCurrentAnimatorStateInfo(0).IsName("Hidden")) return;
        Button button = t.GetComponent<Button>();
        if (button != null)
        {
            string label = string.Join(" ", Labels(t));
            sb.Append(path).Append(button.interactable ? " [button] " : " [button, disabled] ").Append(label).Append('\n');
        }
        Text text = t.GetComponent<Text>();
        if (text != null && !inButton && text.isActiveAndEnabled && text.text.Length > 0)
            sb.Append(path).Append(": ").Append(text.text.Replace("\n", " / ")).Append(text.color == Color.gray ? " (greyed)\n" : "\n");
        Image image = t.GetComponent<Image>();
        if (image != null && (image.color == Color.gray || image.material.color == Color.gray))
            sb.Append(path).Append(" (greyed)\n");
        foreach (Transform child in t)
            Print(child, path + "/" + child.name, sb, inButton || button != null);
    }

    /// <summary>The texts a button shows, less those of the buttons inside it.</summary>
    static System.Collections.Generic.IEnumerable<string> Labels(Transform t)
    {
        foreach (Transform child in t)
        {
            if (!child.gameObject.activeInHierarchy || child.GetComponent<Button>() != null) continue;
            Text text = child.GetComponent<Text>();
            if (text != null && text.enabled && text.text.Length > 0) yield return text.text;
            foreach (string label in Labels(child)) yield return label;
        }
    }
}
