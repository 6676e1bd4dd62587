namespace EnumDefine.Mech
{
    /// <summary>The fixed leading slots of MechInfo.MechStatus; the parts' statuses follow them.</summary>
    public enum MechPart
    {
        SpaceEntity = 0
    }
}
