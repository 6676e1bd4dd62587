/*
 * Records one part placement: which part, and on what grid side and axis.
 */
using Mech.Data;
public class VehicleEquipped {
    public int PartId;
    public EquipSide GridSide;
    public GridAxis GridAxis;
}
