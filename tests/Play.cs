using System;
using System.IO;
using AntWar;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One run of the game from the example's start, with a fixed seed and a temporary data folder,
    /// driven by the example's typed commands. No script may throw.
    /// </summary>
    sealed class Play : IDisposable
    {
        public readonly StringWriter Output = new StringWriter();
        public readonly StringWriter Log = new StringWriter();
        public readonly string DataPath;
        readonly Session _session;

        public Play(int seed = 1, RuntimePlatform platform = RuntimePlatform.LinuxPlayer, string dataPath = null)
        {
            DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "ant-colony-tests", Guid.NewGuid().ToString());
            Console.SetError(Log);
            // The game keeps these two settings in statics for the whole process.
            AnarchyAudioUtility.GlobalMute = false;
            _session = new Session(Output);
            _session.Start(DataPath, seed, platform);
            Game.TemperatureFormat = TemperatureFormat.Fahrenheit;
        }

        public Play Do(params string[] commands)
        {
            Array.ForEach(commands, _session.Execute);
            return this;
        }

        /// <summary>A new game with the given ant type, with events switched off unless asked for.</summary>
        public Play NewGame(string antType = "Red", bool events = false)
        {
            Do("press New Game", "press " + antType, "press Play");
            if (!events)
            {
                foreach (AntWar.Model.EventRecord e in Game.Model.Events)
                {
                    e.chance = 0f;
                }
            }
            return this;
        }

        public static GameObject Find(string path) => Session.Find(path);

        public static bool Active(string path) => Session.Find(path) != null;

        public static string Text(string path) => Session.Find(path).GetComponent<UILabel>().text;

        public void Dispose()
        {
            if (Directory.Exists(DataPath))
            {
                Directory.Delete(DataPath, true);
            }
            Assert.Empty(Host.Exceptions);
        }
    }
}
