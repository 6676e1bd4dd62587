/*
 * Gives each derived test a fresh engine, its own temporary preferences folder and a cleared
 * Photon state, then undoes them in Dispose. The constructor sets the folder's environment
 * variable before resetting the engine; Dispose clears the answers variable, resets engine and
 * Photon again and deletes the folder. Helpers step frames, capture logs, read fields by
 * reflection and write an edited copy of the server answers into the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Example;
using GameSparks.Core;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Each test starts on a fresh engine with its own preferences folder.</summary>
    public abstract class GameTest : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps each test's folder apart; only Answers creates it on disk.
        /// </summary>
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Folder);
            EngineHost.EchoLog = false;
            EngineHost.Reset();
            // Cleared both here and in Dispose, so a test starts clean even if an earlier one
            // failed mid-way.
            LeavePhoton();
            Scenes.Register();
        }

        /// <summary>Photon's state outlives the engine's: the room is left and the player's properties cleared.</summary>
        static void LeavePhoton()
        {
            PhotonNetwork.LeaveRoom();
            PhotonNetwork.player.CustomProperties.Clear();
        }

        /// <summary>Points the game server at a copy of the example's answers, changed.</summary>
        protected void Answers(Action<JObject> change)
        {
            JObject answers = JObject.Parse(File.ReadAllText(GSServer.AnswersPath));
            change(answers);
            string path = Path.Combine(Folder, "server.json");
            // Nothing else creates the folder, so it may not exist yet.
            Directory.CreateDirectory(Folder);
            File.WriteAllText(path, answers.ToString());
            Environment.SetEnvironmentVariable("GAMESPARKS_ANSWERS", path);
        }

        /// <summary>The texts logged from now on, of one type only when it is given.</summary>
        protected static List<string> Logs(LogType? only = null)
        {
            var logs = new List<string>();
            // With no type given, every message is kept; only messages logged after this call are
            // collected.
            Application.logMessageReceived += (text, trace, type) => { if (only == null || type == only) logs.Add(text); };
            return logs;
        }

        public virtual void Dispose()
        {
            Environment.SetEnvironmentVariable("GAMESPARKS_ANSWERS", null);
            EngineHost.Reset();
            LeavePhoton();
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
        }

        protected static void Frames(int count)
        {
            for (int i = 0; i < count; i++) EngineHost.Step(Commands.FrameTime);
        }

        protected static T Field<T>(object target, string name)
        {
            // DeclaredOnly finds fields of one type only, so the loop climbs base types to reach
            // inherited private fields; the first match wins.
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                if (f != null) return (T)f.GetValue(target);
            }
            throw new ArgumentException(name);
        }
    }
}
