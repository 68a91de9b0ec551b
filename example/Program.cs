using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// The start: loads the scene named on the command line, then runs the engine loop on the
    /// player's actions read from standard input, one a line (frames, tilt, button, tap, type, back,
    /// alert, network, show, scene). Everything logged is printed as it happens.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- SCENE");
                return 2;
            }
            Start();
            Load(args[0]);
            string line;
            while ((line = Console.ReadLine()) != null && !EngineHost.QuitRequested)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                try
                {
                    Console.Write(Act(line));
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
                {
                    Console.WriteLine("? " + line + ": " + e.Message);
                }
            }
            return 0;
        }

        /// <summary>The host's part before the first scene: scenes, prefabs, and a log that goes on after an error.</summary>
        public static void Start()
        {
            EngineHost.Reset();
            EngineHost.ThrowExceptions = false;
            EngineHost.SceneBuilder = Scenes.Build;
            Prefabs.Register();
        }

        /// <summary>Loads a scene and runs its first frame, so that what shows has started.</summary>
        public static void Load(string sceneName)
        {
            SceneManager.LoadScene(sceneName);
            EngineHost.Frames(1);
        }

        /// <summary>Carries out one action; returns what it prints.</summary>
        public static string Act(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "frames":
                    EngineHost.Frames(int.Parse(words[1], CultureInfo.InvariantCulture));
                    return string.Empty;
                case "tilt":
                    EngineHost.SetAcceleration(new Vector3(Number(words[1]), Number(words[2]), Number(words[3])));
                    return string.Empty;
                case "button":
                    EngineHost.SetButton(words[1], words[2] == "1");
                    return string.Empty;
                case "tap":
                    Tap(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : null);
                    return string.Empty;
                case "type":
                    Field(words[1]).value = string.Join(" ", words.Skip(2));
                    return string.Empty;
                case "back":
                    NativeToolkitManager.SharedManager.PressBack();
                    return string.Empty;
                case "alert":
                    NativeToolkitManager.SharedManager.PressAlertButton(int.Parse(words[1], CultureInfo.InvariantCulture));
                    return string.Empty;
                case "network":
                    ConnectionUtilities.InternetReachable = words[1] == "1";
                    return string.Empty;
                case "show":
                    return Screen.Show();
                case "scene":
                    Load(words[1]);
                    return string.Empty;
                default:
                    throw new ArgumentException("unknown action");
            }
        }

        static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>The active input field whose object has that name.</summary>
        static UIInput Field(string name)
        {
            UIInput field = EngineHost.SceneObjects()
                .Where(o => o.activeInHierarchy && o.name == name)
                .Select(o => o.GetComponent<UIInput>())
                .FirstOrDefault(i => i != null);
            if (field == null) throw new ArgumentException("no active field " + name);
            return field;
        }

        /// <summary>
        /// What a tap on a button wired to Type.Method does: the method runs on the scene's active
        /// component of that type, with the argument when it takes one (null for a sender).
        /// </summary>
        public static void Tap(string handler, string argument)
        {
            string[] parts = handler.Split('.');
            Component target = EngineHost.SceneObjects()
                .Where(o => o.activeInHierarchy)
                .SelectMany(o => o.GetComponents<Component>())
                .FirstOrDefault(c => c.GetType().Name == parts[0]);
            if (target == null) throw new ArgumentException("no active " + parts[0]);
            MethodInfo method = null;
            for (Type t = target.GetType(); t != null && method == null; t = t.BaseType)
            {
                method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length <= 1);
            }
            if (method == null) throw new ArgumentException("no " + handler);
            object[] values = method.GetParameters().Select(p => Convert(argument, p.ParameterType)).ToArray();
            EngineHost.Call(target, method.Name, values);
        }

        static object Convert(string text, Type type)
        {
            if (text == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return text;
            if (type == typeof(bool)) return text == "1" || text == "true";
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type == typeof(Vector3))
            {
                string[] axes = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                return new Vector3(Number(axes[0]), Number(axes[1]), Number(axes[2]));
            }
            if (type.IsPrimitive) return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            return null;
        }
    }
}
