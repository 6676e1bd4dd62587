namespace Mech.Data
{
    /// <summary>A stat after the bonuses of the parts around it.</summary>
    public class PropertyValue
    {
        public float BaseValue;
        public float FinalValue;

        public PropertyValue(float baseValue)
        {
            BaseValue = baseValue;
            FinalValue = baseValue;
        }

        /// <summary>Adds a bonus to FinalValue (a percentage is of the base value) and returns the amount added.</summary>
        public float Add(EnhanceAttribute attribute)
        {
            float amount = attribute.Type == ValueType.Percent ? BaseValue * attribute.Value / 100f : attribute.Value;
            FinalValue += amount;
            return amount;
        }
    }
}
