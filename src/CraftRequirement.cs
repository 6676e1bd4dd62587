using Mech.Data;

/// <summary>The recipe of the part ID: what it takes, from which player level, and the range of its bonus.</summary>
public class CraftRequirement
{
    public int ID;
    public bool Available = true;
    public bool LockByLvl;
    public int LevelRequirement;
    public CraftRequirementItem[] RequirementItmes;
    public CraftRequirementItem[] ClaimItmes;
    public MinMaxValue EnhanceMinMax;
}
