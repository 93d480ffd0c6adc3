/*
 * Runs one line of player input: the first word picks the action and the rest give names and
 * numbers. A click calls a public method found by reflection. Press, release and axis feed
 * CrossPlatformInputManager, and wait passes its number to Engine.Run. Screen prints the object
 * tree, and drag hands a pointer delta to the scene's TouchAim. Missing words or bad numbers throw
 * to the caller.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The player's input, a command a line: what the buttons, sticks and drags on the screen do.
/// </summary>
public static class Commands
{
    public static void Run(string line)
    {
        // A line splits into at most three words, and the third keeps the rest of the line, so
        // "click Menu.Show a b" passes "a b" as one value.
        var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        // A blank line has no words, so FirstOrDefault gives null and the null case does nothing.
        switch (words.FirstOrDefault())
        {
            case "click": Click(words[1], words.Length > 2 ? words[2] : null); break;
            case "press": CrossPlatformInputManager.SetButtonDown(words[1]); break;
            case "release": CrossPlatformInputManager.SetButtonUp(words[1]); break;
            case "axis": CrossPlatformInputManager.SetAxis(words[1], Number(words[2])); break;
            case "wait": Engine.Run(Number(words[1])); break;
            case "screen": foreach (var g in Engine.roots) Print(g, ""); break;
            case "drag":
                var aim = UnityEngine.Object.FindObjectOfType<TouchAim>();
                // "drag 3 -2" gives the delta (3, -2); with fewer than two numbers, indexing xy
                // throws IndexOutOfRangeException.
                var xy = words.Skip(1).Select(Number).ToArray();
                if (aim) aim.OnDrag(new PointerEventData { delta = new Vector2(xy[0], xy[1]) });
                else Console.WriteLine("No touch-aim area on the screen");
                break;
            case null: break;
            default: Console.WriteLine("Unknown command: " + line); break;
        }
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>Calls the public method on the live component of that type, or on the object of
    /// that name, with the value converted to its parameter's type (an object's name for a
    /// Transform).</summary>
    static void Click(string target, string value)
    {
        // The split is at the last dot, so "A.B.C" calls method C on "A.B".
        int dot = target.LastIndexOf('.');
        string name = target.Substring(0, dot), method = target.Substring(dot + 1);
        var type = typeof(GameManager).Assembly.GetType(name);
        // A Component type is found as a live component through the generic FindObjectOfType; any
        // other name is looked up as an object with Engine.Find.
        object receiver = type == null || !type.IsSubclassOf(typeof(Component)) ? Engine.Find(name)
            : typeof(UnityEngine.Object).GetMethod("FindObjectOfType").MakeGenericMethod(type).Invoke(null, null);
        var m = receiver?.GetType().GetMethod(method);
        if (m == null)
        {
            Console.WriteLine("Nothing on the screen answers " + target);
            return;
        }
        // Every parameter gets the same value. A Transform parameter takes the named object's
        // transform, and any other is converted, so "3" becomes 3 for an int.
        var args = m.GetParameters().Select(p => p.ParameterType == typeof(Transform) ? Engine.Find(value).transform
            : Convert.ChangeType(value, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        // Invoke wraps the method's own exception, so the inner one is printed and the input loop
        // goes on.
        try { m.Invoke(receiver, args); }
        catch (TargetInvocationException e) { Console.WriteLine("Exception in " + target + ": " + e.InnerException); }
    }

    /// <summary>
    /// Prints one line per object, then recurses into the children that are themselves active,
    /// indenting two spaces a level.
    /// </summary>
    static void Print(GameObject g, string indent)
    {
        string parts = "";
        if (g.GetComponent<Text>() is Text t) parts += " text \"" + t.text + "\"";
        // "0.00" keeps two decimals, so a fill of 0.5 prints as 0.50.
        if (g.GetComponent<Image>() is Image i) parts += FormattableString.Invariant($" fill {i.fillAmount:0.00}");
        // "0.##" drops trailing zeros, so 150 prints as 150 and 0.333 as 0.33.
        if (g.GetComponent<Slider>() is Slider s) parts += FormattableString.Invariant($" value {s.value:0.##}");
        if (g.GetComponent<Button>() is Button b && !b.interactable) parts += " not interactable";
        Console.WriteLine(indent + g.name + " " + g.transform.position + parts);
        for (int n = 0; n < g.transform.childCount; n++)
            if (g.transform.GetChild(n).gameObject.activeSelf) Print(g.transform.GetChild(n).gameObject, indent + "  ");
    }
}
