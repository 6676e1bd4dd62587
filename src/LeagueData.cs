/*
 * A serializable league entry: a name with a lower and an upper rank.
 */
using System;

[Serializable]
public class LeagueData
{
    public string LeagueName;
    public int LowerRank;
    public int UpperRank;
}
