using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Each test runs the engine stand-in with its own data folder; StartGame runs the game's own start.</summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "raft-tests", Guid.NewGuid().ToString("N"));
        protected readonly List<string> log = new List<string>();

        protected EngineTest()
        {
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
            Application.logMessageReceived += OnLog;
            Engine.Start();
        }

        void OnLog(string text, string stack, LogType type) => log.Add(type == LogType.Log ? text : $"{type}: {text}");

        protected void StartGame()
        {
            Engine.Start(typeof(GameManager).Assembly);
            Engine.Frame();
        }

        /// <summary>Quits as the player would (OnApplicationQuit) and starts the game again on the same data.</summary>
        protected void Restart()
        {
            Engine.Quit();
            StartGame();
        }

        protected static void Press(KeyCode key)
        {
            Input.SetKey(key, true);
            Engine.Frame();
            Input.SetKey(key, false);
            Engine.Frame();
        }

        /// <summary>A UI click on the object at the path, as the host's click.</summary>
        protected static void Click(string path)
        {
            EventSystem.Click(GameObject.Find(path));
            Engine.Frame();
        }

        protected static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

        /// <summary>Sets the player's level; the craft and build cells that wait for a level follow it at once.</summary>
        protected static void ReachLevel(int level)
        {
            PROJECT.Scripts.Player.Instance.Stats.lvl = level;
            foreach (var levelLock in All<CraftButtonLevelDependency>()) levelLock.Sync();
        }

        protected static T Add<T>(string name = "Test", Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go.AddComponent<T>();
        }

        public void Dispose()
        {
            Engine.Reset();
            Application.logMessageReceived -= OnLog;
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
        }
    }
}
