using System.Collections.Generic;
using Sirenix.OdinInspector;

/// <summary>The leagues' names and rank ranges, keyed by league number.</summary>
public class LeaderboardStructData : SerializedScriptableObject
{
    public Dictionary<int, LeagueData> StructData = new Dictionary<int, LeagueData>();
}
