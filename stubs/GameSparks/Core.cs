// Stand-in for the GameSparks SDK's core (GSData) and for the game server, answered from a JSON file of answers.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GameSparks.Core
{
    public class GSData
    {
        public GSData(string json)
        {
            JSON = json;
        }

        public string JSON { get; }
    }

    public sealed class GSSentRequest
    {
        public string Key;
        public Dictionary<string, object> Attributes;
    }

    /// <summary>
    /// The server: answers each request from the file at GAMESPARKS_ANSWERS (default: the nearest example/server.json),
    /// an object keyed by request or event key whose values are response fields or {"error": {...}}, and may hold a
    /// "delay" in seconds before the answer comes.
    /// </summary>
    public static class GSServer
    {
        /// <summary>Every request sent, in order.</summary>
        public static readonly List<GSSentRequest> Sent = new List<GSSentRequest>();

        public static string AnswersPath =>
            Environment.GetEnvironmentVariable("GAMESPARKS_ANSWERS") ?? UnityEngine.Application.FindUp(Path.Combine("example", "server.json"))
            ?? Path.GetFullPath(Path.Combine("example", "server.json"));

        /// <summary>Records the request and returns its answer; a key without one (or no file) answers with an error.</summary>
        public static JObject Answer(string key, Dictionary<string, object> attributes)
        {
            Sent.Add(new GSSentRequest { Key = key, Attributes = new Dictionary<string, object>(attributes) });
            try
            {
                string path = AnswersPath;
                if (File.Exists(path) && JObject.Parse(File.ReadAllText(path))[key] is JObject answer) return answer;
            }
            catch (JsonException e)
            {
                Debug.LogError("GameSparks answers: " + e.Message);
            }
            return new JObject { ["error"] = new JObject { [key] = "UNRECOGNISED" } };
        }
    }
}
