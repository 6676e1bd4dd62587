namespace Mech.Utils
{
    /// <summary>The two teams; the values are the team numbers used everywhere else.</summary>
    public enum Team
    {
        RED = 0,
        BLUE = 1
    }
}
