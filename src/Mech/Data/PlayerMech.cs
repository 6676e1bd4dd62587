/*
 * Builds, for each side, a cell map that records which fitted part covers each grid cell, and uses
 * it for enhancer bonuses and drop previews. CalculateFullMapGrids rebuilds that shared map and
 * the gun count, and it must run before CalculateEnhancements; GetPotentialEquippableGrids calls
 * it itself. Part bonuses are reset and then added onto each part's EnhancedProperty, and vehicle
 * bonuses go onto the vehicle's.
 */
using System.Collections.Generic;

namespace Mech.Data
{
    /// <summary>A vehicle and the parts fitted on each of its sides.</summary>
    public class PlayerMech
    {
        public MechVehicle Vehicle { get; set; }
        public Dictionary<EquipSide, List<EquippableAttachment>> EquippedAttachments = new Dictionary<EquipSide, List<EquippableAttachment>>();
        public bool IsDestroyed;

        /// <summary>
        /// Cell owner per side, rebuilt only by CalculateFullMapGrids; a cell is null where no part
        /// covers it, and where parts overlap the part listed later wins.
        /// </summary>
        readonly Dictionary<EquipSide, EquippableAttachment[,]> fullMap = new Dictionary<EquipSide, EquippableAttachment[,]>();

        /// <summary>Marks, for every side, which part covers each cell; counts the guns fitted.</summary>
        public void CalculateFullMapGrids()
        {
            fullMap.Clear();
            int guns = 0;
            foreach (KeyValuePair<EquipSide, GridState[,]> side in Vehicle.EquippableGrids)
            {
                // Every side of the vehicle gets a map the size of its grid, even a side with no
                // parts, so the later lookups find one.
                var map = new EquippableAttachment[side.Value.GetLength(0), side.Value.GetLength(1)];
                fullMap[side.Key] = map;
                if (!EquippedAttachments.TryGetValue(side.Key, out List<EquippableAttachment> parts)) continue;
                foreach (EquippableAttachment part in parts)
                {
                    // Counts weapons only, across all sides: two guns on the front and one on the
                    // left give 3.
                    if (part is WeaponAttachment) guns++;
                    foreach (GridAxis cell in part.Grids)
                    {
                        // Footprint offsets are relative to EquippedGrid: a part at (2,1) with
                        // cells (0,0) and (1,0) covers (2,1) and (3,1), and cells that fall off
                        // the grid are dropped.
                        int x = part.EquippedGrid.X + cell.X, y = part.EquippedGrid.Y + cell.Y;
                        if (OnMap(map, x, y)) map[x, y] = part;
                    }
                }
            }
            Vehicle.AttachmentsEnergy = guns;
        }

        /// <summary>
        /// Adds the bonuses of the side's enhancers to the parts in their buff areas (each part once per enhancer)
        /// and records them in the enhancers' EnhancedAttachmentList. Needs CalculateFullMapGrids first.
        /// </summary>
        public void CalculateEnhancements(EquipSide side)
        {
            // Does nothing when the side has no parts or its map has not been built.
            if (!EquippedAttachments.TryGetValue(side, out List<EquippableAttachment> parts) || !fullMap.TryGetValue(side, out EquippableAttachment[,] map)) return;
            // Every part is reset before any bonus is added, so each call starts from base values
            // and repeated calls do not stack.
            foreach (EquippableAttachment part in parts) part.ResetEnhancedProperty();
            foreach (EquippableAttachment part in parts)
            {
                if (!(part is AttachmentEnhancer enhancer)) continue;
                enhancer.EnhancedAttachmentList.Clear();
                // A new set for each enhancer, so a part under several of its buff cells is
                // boosted once, while two enhancers that cover the same part both add to it.
                var boosted = new HashSet<EquippableAttachment>();
                foreach (GridAxis cell in enhancer.EnhanceGrids)
                {
                    int x = enhancer.EquippedGrid.X + cell.X, y = enhancer.EquippedGrid.Y + cell.Y;
                    if (!OnMap(map, x, y)) continue;
                    EquippableAttachment target = map[x, y];
                    // Skips empty cells, the enhancer's own cells and parts this enhancer has
                    // already boosted.
                    if (target == null || target == enhancer || !boosted.Add(target)) continue;
                    enhancer.EnhancedAttachmentList.Add(new EnhancedAttachment { PlayerPartId = target.PlayerPartId, EnhancedValue = Apply(enhancer, target) });
                }
            }
        }

        /// <summary>
        /// The cells of a side where the part fits (its whole footprint on existing cells no other part covers), and
        /// the side's cells as a drop would show them: those cells PendingToUse, the covered ones Using.
        /// </summary>
        public PotentialEquippableGrids GetPotentialEquippableGrids(EquipSide side, EquippableAttachment part)
        {
            CalculateFullMapGrids();
            GridState[,] cells = Vehicle.EquippableGrids[side];
            EquippableAttachment[,] map = fullMap[side];
            // PreviewGrids is a copy, so marking it leaves the vehicle's own grid unchanged.
            var result = new PotentialEquippableGrids { EquippableGrids = new List<GridAxis>(), PreviewGrids = (GridState[,])cells.Clone() };
            for (int x = 0; x < cells.GetLength(0); x++)
            {
                for (int y = 0; y < cells.GetLength(1); y++)
                {
                    // The dragged part's own cells are not marked Using, so a fitted part can be
                    // moved onto or over where it sits now.
                    if (map[x, y] != null && map[x, y] != part) result.PreviewGrids[x, y] = GridState.Using;
                    bool fits = true;
                    foreach (GridAxis cell in part.Grids)
                    {
                        int cx = x + cell.X, cy = y + cell.Y;
                        // OnMap is checked first, so the array reads never go out of range; a part
                        // two cells wide anchored in the last column fails because x+1 is off the
                        // grid.
                        fits &= OnMap(map, cx, cy) && cells[cx, cy] != GridState.NotExist && (map[cx, cy] == null || map[cx, cy] == part);
                    }
                    if (!fits) continue;
                    result.EquippableGrids.Add(new GridAxis(x, y));
                    // Only the anchor cell is marked, and this replaces a Using mark set above for
                    // the same cell.
                    result.PreviewGrids[x, y] = GridState.PendingToUse;
                }
            }
            return result;
        }

        /// <summary>Whether the cell lies on the side's grid.</summary>
        static bool OnMap(EquippableAttachment[,] map, int x, int y) => x >= 0 && y >= 0 && x < map.GetLength(0) && y < map.GetLength(1);

        static EnhancedValue Apply(AttachmentEnhancer enhancer, EquippableAttachment target)
        {
            var value = new EnhancedValue();
            // An enhancer with no enhancement list yields an EnhancedValue with nothing added.
            if (enhancer.AttachmentEnhancement?.Enhancements == null) return value;
            var weapon = target as WeaponAttachment;
            foreach (EnhanceAttribute a in enhancer.AttachmentEnhancement.Enhancements)
            {
                // Armour applies to any part; the other bonuses need a weapon whose type equals
                // TargetType, or any weapon when TargetType is None.
                if (a.Enhance == EnhanceType.MaxArmor)
                {
                    value.Armor += target.EnhancedProperty.MaxArmor.Add(a);
                    continue;
                }
                if (weapon == null || (a.TargetType != MechWeaponType.None && a.TargetType != weapon.WeaponType)) continue;
                switch (a.Enhance)
                {
                    case EnhanceType.Power: value.Power += target.EnhancedProperty.Damage.Add(a); break;
                    case EnhanceType.Ammo: value.Ammo += target.EnhancedProperty.MaxAmmo.Add(a); break;
                    // Any other type, such as Explosion, Shield or WalkSpeed, adds nothing to a
                    // part.
                    case EnhanceType.ReloadTime: value.ReloadTime += target.EnhancedProperty.ReloadTime.Add(a); break;
                }
            }
            return value;
        }

        /// <summary>The vehicle's final armour and speed with the vehicle bonuses of every fitted part.</summary>
        public void CalculateVehicleEnhancements()
        {
            // Reset first so repeated calls do not stack; only MaxArmor and WalkSpeed from each
            // part's VehicleEnhancement count, from parts on every side.
            Vehicle.ResetEnhancedProperty();
            foreach (List<EquippableAttachment> parts in EquippedAttachments.Values)
            {
                foreach (EquippableAttachment part in parts)
                {
                    if (part.VehicleEnhancement?.Enhancements == null) continue;
                    foreach (EnhanceAttribute a in part.VehicleEnhancement.Enhancements)
                    {
                        if (a.Enhance == EnhanceType.MaxArmor) Vehicle.EnhancedProperty.MaxArmor.Add(a);
                        else if (a.Enhance == EnhanceType.WalkSpeed) Vehicle.EnhancedProperty.Speed.Add(a);
                    }
                }
            }
        }
    }
}
