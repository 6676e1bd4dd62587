/*
 * A pair of integer bounds that the constructor sets together.
 */
namespace Mech.Data
{
    public struct MinMaxInt
    {
        public int Min;
        public int Max;

        public MinMaxInt(int min, int max)
        {
            Min = min;
            Max = max;
        }
    }
}
