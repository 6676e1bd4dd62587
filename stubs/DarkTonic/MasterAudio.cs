// Stand-in for DarkTonic's Master Audio: one-shot sounds are recorded, not played.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public static class MasterAudio
    {
        /// <summary>Every sound asked for, in order: its name and where.</summary>
        public static readonly List<(string sound, Vector3 position)> Played = new List<(string, Vector3)>();

        public static void PlaySound3DAtVector3AndForget(string soundName, Vector3 position) => Played.Add((soundName, position));
    }
}
