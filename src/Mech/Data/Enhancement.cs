namespace Mech.Data
{
    /// <summary>The bonuses a part gives, to its neighbours or to the vehicle.</summary>
    public class Enhancement
    {
        public EnhanceAttribute[] Enhancements;
    }
}
