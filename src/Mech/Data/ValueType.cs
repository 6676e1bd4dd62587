namespace Mech.Data
{
    /// <summary>Whether a bonus is a flat amount or a percentage of the stat.</summary>
    public enum ValueType
    {
        Value,
        Percent
    }
}
