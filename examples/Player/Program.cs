// The host: what the Unity player does. Registers and loads the scenes, then reads typed commands from
// standard input, one a line, runs frames between them and prints what is on screen when asked.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Counts of StandIn.Exceptions and StandIn.NativeCalls entries already printed. The report
    /// loops start from these counts, so each entry is printed once, provided those lists are only
    /// appended to.
    /// </summary>
    static int s_Reported, s_NativeReported;

    static void Main()
    {
        // UTF8Encoding(false) writes no byte order mark, so the output starts with the text
        // itself.
        Console.OutputEncoding = new UTF8Encoding(false);
        StandIn.RegisterScene("splash", SplashScene.Build);
        StandIn.RegisterScene("main", MainScene.Build);
        StandIn.LoadScene("splash");
        // One frame runs before the first prompt, so exceptions, native calls or a quit request
        // from the splash scene's start are reported before any input is read.
        StandIn.Frame();
        AfterCommand();
        while (true)
        {
            Console.Out.Write("> ");
            Console.Out.Flush();
            string line = Console.In.ReadLine();
            // End of input (ReadLine returns null) quits the same way as the quit command. Exit
            // never returns, so line is not null below.
            if (line == null) Exit();
            // Only leading whitespace and the trailing CR/LF are stripped. Trailing spaces stay in
            // rest, so type can enter text that ends in spaces.
            line = line.TrimStart().TrimEnd('\r', '\n');
            if (line.Length == 0) continue;
            int sp = line.IndexOf(' ');
            // Example: "click Canvas/Play Button" gives cmd "click" and rest "Canvas/Play Button".
            // The rest keeps its inner spaces for object names.
            string cmd = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1);
            switch (cmd)
            {
                case "send": Send(rest.TrimEnd()); break;
                case "click": Click(rest.Trim()); break;
                case "type": Type(rest); break;
                case "key":
                    // Enum.IsDefined rejects numeric input such as "9999", which TryParse would
                    // accept as an undefined KeyCode value.
                    if (Enum.TryParse(rest.Trim(), true, out KeyCode key) && Enum.IsDefined(key)) StandIn.PressKey(key);
                    else Say("unknown key " + rest.Trim());
                    break;
                case "wait": Wait(rest.Trim()); break;
                case "show": Show(rest.Trim()); break;
                case "quit": Exit(); break;
                default: Say("unknown command " + cmd); break;
            }
            // wait has already run its own frames and show only reads the screen. Every other
            // command, unknown ones too, gets one frame here.
            if (cmd != "wait" && cmd != "show") StandIn.Frame();
            AfterCommand();
        }
    }

    static void Say(string s) => Console.Out.WriteLine(s);

    // New exceptions and native calls, then Application.Quit.
    static void AfterCommand()
    {
        ReportExceptions();
        ReportNativeCalls();
        if (StandIn.QuitRequested) Exit();
    }

    static void ReportExceptions()
    {
        var all = StandIn.Exceptions;
        // The loop advances s_Reported itself, so the next call starts after the last exception
        // printed.
        for (; s_Reported < all.Count; s_Reported++)
            Say("exception: " + all[s_Reported].GetType().Name + ": " + Escape(all[s_Reported].Message));
    }

    // What the game asked of the phone (ads, WeChat sign-in, sharing), as the host sees it.
    static void ReportNativeCalls()
    {
        var all = StandIn.NativeCalls;
        for (; s_NativeReported < all.Count; s_NativeReported++)
            Say("native: " + Escape(all[s_NativeReported]));
    }

    static void Exit()
    {
        // Whatever StandIn.Quit records is reported before "quit" is printed and the process ends
        // with code 0.
        StandIn.Quit();
        ReportExceptions();
        ReportNativeCalls();
        Say("quit");
        Console.Out.Flush();
        Environment.Exit(0);
    }

    // Game code called by the host (as Unity's EventSystem does): an exception is logged, the player goes on.
    static void Call(Action a)
    {
        // The exception is both logged and added to StandIn.Exceptions, so ReportExceptions prints
        // it after the command and the loop carries on.
        try { a(); }
        catch (Exception e) { Debug.LogException(e); StandIn.Exceptions.Add(e); }
    }

    static void Wait(string arg)
    {
        if (!double.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds) || seconds < 0)
        {
            Say("bad seconds " + arg);
            return;
        }
        // The 1e-4 slack absorbs rounding in the summed steps. For example, with a step of 0.02,
        // "wait 0.1" runs frames at passed 0, 0.02, 0.04, 0.06 and 0.08, then stops near 0.1: five
        // frames. "wait 0" runs none, and a quit request ends the loop early.
        for (double passed = 0; passed + 1e-4 < seconds && !StandIn.QuitRequested; passed += StandIn.Step)
        {
            StandIn.Frame();
            Thread.Sleep(1);
        }
    }

    static void Send(string rest)
    {
        // Both an object path and a method name are required, so at least one space must be
        // present.
        if (rest.IndexOf(' ') < 0) { Say("send needs <object path> <method> [argument]"); return; }
        // minAfter 1 keeps at least the last word for the method name. For "Canvas/Play Button
        // OnClick 3", the longest prefix that resolves, "Canvas/Play Button", is taken, leaving
        // "OnClick 3".
        var go = ResolveLeading(rest, 1, out string after);
        if (go == null) return;
        int sp = after.IndexOf(' ');
        // Any argument is passed as one string, further spaces included.
        if (sp < 0) go.SendMessage(after);
        else go.SendMessage(after.Substring(0, sp), after.Substring(sp + 1));
    }

    static void Click(string path)
    {
        var go = Resolve(path);
        if (go == null) { Say("no object " + path); return; }
        if (!go.activeInHierarchy) { Say("not active " + path); return; }
        // Asking for an interface type returns every component on the object that implements it.
        var handlers = go.GetComponents<IPointerClickHandler>();
        if (handlers.Length == 0) { Say("not clickable " + path); return; }
        bool clicked = false;
        foreach (var h in handlers)
        {
            // Disabled behaviours and non-interactable selectables are skipped. "not interactable"
            // is printed only when no handler was left to call.
            if (h is Behaviour b && !b.isActiveAndEnabled) continue;
            if (h is Selectable s && !s.IsInteractable()) continue;
            clicked = true;
            // Each handler gets a fresh PointerEventData. An exception in one handler is recorded
            // by Call and the remaining handlers still run.
            Call(() => h.OnPointerClick(new PointerEventData()));
        }
        if (!clicked) Say("not interactable " + path);
    }

    static void Type(string rest)
    {
        // minAfter 0 lets the whole line name the object, leaving text empty. Otherwise text is
        // every word after the matched path, with its spaces kept.
        var go = ResolveLeading(rest, 0, out string text);
        if (go == null) return;
        var input = go.GetComponent<InputField>();
        if (!go.activeInHierarchy) Say("not active " + Path(go.transform));
        else if (input == null) Say("no input field " + Path(go.transform));
        else if (!input.IsActive() || !input.IsInteractable()) Say("not interactable " + Path(go.transform));
        else Call(() => { input.text = text; input.onEndEdit.Invoke(input.text); });
    }

    // ---------------------------------------------------------------- show

    static void Show(string path)
    {
        if (path.Length == 0)
        {
            var roots = RootTransforms();
            // With no path, every root is listed under its own segment and Visit walks down from
            // each one.
            foreach (var r in roots) Visit(r, Segment(r, roots));
            return;
        }
        var go = Resolve(path);
        if (go == null) { Say("no object " + path); return; }
        if (!go.activeInHierarchy) { Say("not active " + path); return; }
        // The object and each of its ancestors are checked, because a hidden Canvas or CanvasGroup
        // anywhere above it keeps it off screen. activeInHierarchy has already covered inactive
        // ancestors.
        for (var t = go.transform; t != null; t = t.parent)
            if (Hidden(t.gameObject)) { Say("not on screen " + path); return; }
        Visit(go.transform, Path(go.transform));
    }

    static void Visit(Transform t, string path)
    {
        var go = t.gameObject;
        // activeSelf is enough here because Visit only descends from visible parents. A hidden
        // object prunes its whole subtree.
        if (!go.activeSelf || Hidden(go)) return;
        string d = Describe(go);
        // An object with nothing to describe prints no line, but its children are still visited.
        if (d.Length > 0) Say(path + d);
        var kids = Children(t);
        foreach (var k in kids) Visit(k, path + "/" + Segment(k, kids));
    }

    // Not drawn: under a disabled Canvas or a CanvasGroup with alpha 0.
    static bool Hidden(GameObject go)
    {
        var canvas = go.GetComponent<Canvas>();
        if (canvas != null && !canvas.enabled) return true;
        // Only enabled groups count, and any enabled group at alpha 0 or below hides the object.
        foreach (var g in go.GetComponents<CanvasGroup>()) if (g.enabled && g.alpha <= 0f) return true;
        return false;
    }

    static string Describe(GameObject go)
    {
        var sb = new StringBuilder();
        var text = go.GetComponent<Text>();
        if (text != null && text.enabled && text.text.Length > 0) sb.Append(": \"").Append(Escape(text.text)).Append('"');
        foreach (var s in go.GetComponents<Selectable>())
        {
            // Selectables of any other type map to null and add nothing.
            string what = s switch
            {
                Button _ => "button",
                Toggle t => t.isOn ? "toggle on" : "toggle off",
                Slider sl => "slider " + sl.value.ToString(CultureInfo.InvariantCulture),
                InputField f => "input \"" + Escape(f.text) + "\"",
                _ => null
            };
            if (what == null) continue;
            sb.Append(" [").Append(what);
            if (!s.IsActive() || !s.IsInteractable()) sb.Append(", not interactable");
            sb.Append(']');
        }
        var image = go.GetComponent<Image>();
        if (image != null && image.enabled && image.sprite != null) sb.Append(" [image ").Append(image.sprite.name).Append(']');
        return sb.ToString();
    }

    /// <summary>
    /// Escaping CR and LF keeps each reported item on a single output line.
    /// </summary>
    static string Escape(string s) => s.Replace("\r", "\\r").Replace("\n", "\\n");

    // ---------------------------------------------------------------- paths

    // "Root/Child/Grandchild"; a segment "name[i]" is the i-th (from 0) of the siblings with that name.
    static GameObject Resolve(string path)
    {
        if (path.Length == 0) return null;
        List<Transform> level = RootTransforms();
        Transform found = null;
        // Each segment is looked up among the previous match's children. "Canvas/Item[1]" picks
        // the second child named Item under the first root named Canvas.
        foreach (string seg in path.Split('/'))
        {
            found = Pick(level, seg);
            if (found == null) return null;
            level = Children(found);
        }
        return found.gameObject;
    }

    static readonly Regex s_Indexed = new Regex(@"^(.*)\[(\d+)\]$");

    static Transform Pick(List<Transform> items, string seg)
    {
        var m = s_Indexed.Match(seg);
        // If an indexed segment runs out of same-named siblings, the search falls through to an
        // exact-name match. That way a name that really ends in "[2]" still resolves.
        if (m.Success && int.TryParse(m.Groups[2].Value, out int index))
            foreach (var t in items)
                if (t.name == m.Groups[1].Value && index-- == 0) return t;
        foreach (var t in items) if (t.name == seg) return t;
        return null;
    }

    // Names may hold spaces: the longest run of leading words that names an object (leaving at least minAfter words).
    static GameObject ResolveLeading(string rest, int minAfter, out string after)
    {
        string[] w = rest.Split(' ');
        // Counting down from the most words makes the longest resolvable name win. With fewer than
        // minAfter + 1 words, the loop does not run.
        for (int k = w.Length - minAfter; k >= 1; k--)
        {
            var go = Resolve(string.Join(" ", w, 0, k));
            if (go == null) continue;
            after = string.Join(" ", w, k, w.Length - k);
            return go;
        }
        after = null;
        // No prefix resolved, so only the first word is named in the message.
        Say(w[0].Length == 0 ? "no object given" : "no object " + w[0]);
        return null;
    }

    static List<Transform> RootTransforms()
    {
        var list = new List<Transform>();
        foreach (var go in StandIn.Roots) list.Add(go.transform);
        return list;
    }

    static List<Transform> Children(Transform t)
    {
        var list = new List<Transform>();
        for (int i = 0; i < t.childCount; i++) list.Add(t.GetChild(i));
        return list;
    }

    static List<Transform> Siblings(Transform t) => t.parent == null ? RootTransforms() : Children(t.parent);

    static string Segment(Transform t, List<Transform> siblings)
    {
        int count = 0, index = 0;
        foreach (var s in siblings)
        {
            if (s.name != t.name) continue;
            if (ReferenceEquals(s, t)) index = count;
            count++;
        }
        // The index is added only when names repeat, matching what Pick accepts. Two siblings
        // named Item print as Item[0] and Item[1].
        return count > 1 ? t.name + "[" + index + "]" : t.name;
    }

    static string Path(Transform t) =>
        (t.parent == null ? "" : Path(t.parent) + "/") + Segment(t, Siblings(t));
}
