using System;
using System.Collections.Generic;
using System.Linq;

namespace DraraVan
{
    /// <summary>The pilots' places in the two teams, and the mechs of each team in the battle (by pilot).</summary>
    public class TeamControl
    {
        public Targetable[][] TeamMechs = { new Targetable[0], new Targetable[0] };
        private readonly Dictionary<string, Targetable>[] mechs = { new Dictionary<string, Targetable>(), new Dictionary<string, Targetable>() };

        /// <summary>Appends the pilot to the team at that spawn point and gives the pilot its TeamSetup.</summary>
        public static TeamSetup AddToTeam(ref Pilot[][] teams, Pilot pilot, int team, int spawnPointIndex)
        {
            Array.Resize(ref teams[team], teams[team].Length + 1);
            teams[team][teams[team].Length - 1] = pilot;
            pilot.TeamSetup = new TeamSetup { Team = team, SpawnPointIndex = spawnPointIndex };
            return pilot.TeamSetup;
        }

        /// <summary>The pilot's mech joins its team; a respawned mech takes the place of the pilot's last one.</summary>
        public void AddMech(int team, string pilotId, Targetable mech)
        {
            mechs[team][pilotId] = mech;
            TeamMechs[team] = mechs[team].Values.ToArray();
        }

        public void RemoveMech(int team, string pilotId)
        {
            mechs[team].Remove(pilotId);
            TeamMechs[team] = mechs[team].Values.ToArray();
        }
    }
}
