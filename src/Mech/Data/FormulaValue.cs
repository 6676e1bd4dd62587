namespace Mech.Data
{
    /// <summary>A stat that grows with level from Min to Max along a formula; Value is its value at the current level.</summary>
    public class FormulaValue
    {
        public int FormulaId;
        public int MaxLevel;
        public float Max;
        public float Min;
        public float Value { get; set; }

        public void Calculate(int level) => Value = Formula.Calculation(FormulaId, level, MaxLevel, Max, Min);
    }
}
