using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Commands {

    // "Component.Method [argument]" presses a button: it calls that public method on the scene's
    // component. "wait SECONDS" runs frames, "tap X Y" touches the screen at that pixel for the
    // next frame, "tilt X Y Z" sets the gyro's gravity.
    public static void Run(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        float[] numbers = words.Length > 1 && words[0] is "wait" or "tap" or "tilt" ? words[1].Split(' ').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray() : null;
        switch (words[0])
        {
            case "wait":
                Host.Run(numbers[0]);
                return;
            case "tap":
                Input.touches = new[] { new Touch { position = new Vector2(numbers[0], numbers[1]), phase = TouchPhase.Began } };
                return;
            case "tilt":
                Input.gyro.gravity = new Vector3(numbers[0], numbers[1], numbers[2]);
                return;
        }
        string[] call = words[0].Split('.');
        Type type = typeof(ARSceneUI).Assembly.GetType(call[0]) ?? throw new ArgumentException("no component " + call[0]);
        UnityEngine.Object component = UnityEngine.Object.FindObjectOfType(type) ?? throw new ArgumentException(call[0] + " is not in the scene");
        MethodInfo method = type.GetMethod(call[call.Length - 1]) ?? throw new ArgumentException("no method " + words[0]);
        object[] arguments = method.GetParameters().Select(p => words.Length > 1 ? Convert.ChangeType(words[1], p.ParameterType, CultureInfo.InvariantCulture) : p.DefaultValue).ToArray();
        method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, arguments, null);
    }

    // Prints what changed since the last call: "+" for what shows now, "-" for what is gone.
    public static Dictionary<string, string> PrintChanges(Dictionary<string, string> before)
    {
        var after = Host.Snapshot();
        if (PlayerManager.Instance)
        {
            after["pet state"] = PlayerManager.Instance.PetCurrentState.ToString();
        }
        foreach (var (key, value) in after)
        {
            if (!before.TryGetValue(key, out string old))
            {
                Console.WriteLine("  + " + key + (value == "shown" ? "" : ": " + value));
            }
            else if (old != value)
            {
                Console.WriteLine("  " + key + ": " + old + " -> " + value);
            }
        }
        foreach (var key in before.Keys.Where(k => !after.ContainsKey(k) && (before[k] == "shown" || k.StartsWith("PlayerPrefs "))))
        {
            Console.WriteLine("  - " + key);
        }
        return after;
    }
}
