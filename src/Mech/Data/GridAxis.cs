using System;

namespace Mech.Data
{
    /// <summary>A cell of a vehicle side's grid, or an offset within a part's footprint.</summary>
    [Serializable]
    public struct GridAxis : IEquatable<GridAxis>
    {
        public int X;
        public int Y;

        public GridAxis(int x, int y)
        {
            X = x;
            Y = y;
        }

        public bool Equals(GridAxis other) => X == other.X && Y == other.Y;
        public override bool Equals(object obj) => obj is GridAxis other && Equals(other);
        public override int GetHashCode() => X * 397 ^ Y;
        public override string ToString() => X + "_" + Y;
    }
}
