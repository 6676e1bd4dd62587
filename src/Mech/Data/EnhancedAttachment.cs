namespace Mech.Data
{
    /// <summary>A part an enhancer boosts, and by how much.</summary>
    public class EnhancedAttachment
    {
        public int PlayerPartId;
        public EnhancedValue EnhancedValue;
    }
}
