using System.Collections.Generic;

namespace Mech.Data
{
    /// <summary>Where a dragged part may go on one side: the free cells, and the side's grid as it would look.</summary>
    public class PotentialEquippableGrids
    {
        public List<GridAxis> EquippableGrids;
        public GridState[,] PreviewGrids;
    }
}
