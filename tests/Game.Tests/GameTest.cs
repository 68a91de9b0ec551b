using System.Linq;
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
