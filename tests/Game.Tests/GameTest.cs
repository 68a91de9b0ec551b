using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts the game as the start does, on a fresh engine, with script errors thrown.
    /// </summary>
    public abstract class GameTest
    {
        protected GameTest()
        {
            Program.Start();
            EngineHost.ThrowExceptions = true;
            EngineHost.PrintLog = false;
            Random.InitState(7);
            ForgetServiceStandIns();
        }

        // The service stand-ins are plain singletons that outlive the engine's objects: each test
        // gets new ones, with the network reachable.
        static void ForgetServiceStandIns()
        {
            foreach (System.Type type in typeof(SavedGamesHelper).Assembly.GetTypes())
            {
                if (typeof(Object).IsAssignableFrom(type)) continue;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                {
                    if (field.FieldType == type && !field.IsInitOnly) field.SetValue(null, null);
                }
            }
            ConnectionUtilities.InternetReachable = true;
        }

        protected static void Load(string scene) { Program.Load(scene); }

        protected static void Frames(int count) { EngineHost.Frames(count); }

        protected static void Seconds(float seconds) { EngineHost.Frames((int)System.Math.Round(seconds / EngineHost.FrameTime)); }

        protected static T Find<T>() where T : Component
        {
            return EngineHost.SceneObjects().SelectMany(o => o.GetComponents<T>()).FirstOrDefault();
        }

        protected static int Logged(string text) { return EngineHost.Log.Count(line => line.Contains(text)); }
    }
}
