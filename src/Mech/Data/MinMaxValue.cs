/*
 * A pair of float bounds with no check that Min is at most Max.
 */
namespace Mech.Data
{
    public struct MinMaxValue
    {
        public float Min;
        public float Max;
    }
}
