namespace Mech.Data
{
    /// <summary>State of one cell of a vehicle side: absent, taken by a part, free, or offered to a dragged part.</summary>
    public enum GridState
    {
        NotExist,
        Using,
        Active,
        PendingToUse
    }
}
